/*
 * Zone overlay that, when an in-game loader exists in the scene, moves its canvas onto a new
 * camera of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pop_ZoneOverlay : MonoBehaviour {

    [SerializeField]
    GameObject innerGO;

    Pop_ZoneBackgroundLoaderInGame loader;

    private void Start()
    {
        loader = FindObjectOfType<Pop_ZoneBackgroundLoaderInGame>();
        if (loader != null)
        {
            SetIngame();
        }
    }

    /// <summary>
    /// The camera has depth -2; lower depth renders first, so this canvas draws beneath cameras
    /// with higher depth.
    /// </summary>
    void SetIngame()
    {
        GameObject go = new GameObject("Camera");
        Camera c = go.AddComponent<Camera>();
        go.transform.parent = null;
        Canvas canvas = GetComponentInChildren<Canvas>();
        canvas.worldCamera = c;
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        c.depth = -2f;
    }

    // Update is called once per frame
    void Update ()
    {
        if (loader == null)
        {
            return;
        }

       
	}
}

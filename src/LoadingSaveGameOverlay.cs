/*
 * Shows or hides a loading overlay by toggling its inner object; the static Show finds the scene's
 * instance and does nothing if there is none.
 */
using UnityEngine;

public class LoadingSaveGameOverlay : MonoBehaviour
{
    [SerializeField]
    private GameObject innerGO;

    // Use this for initialization
    void Start()
    {
        gameObject.transform.localPosition = Vector3.zero;
        innerGO.SetActive(false);
    }

    public static void Show(bool active)
    {
        LoadingSaveGameOverlay lsgo = GameObject.FindObjectOfType<LoadingSaveGameOverlay>();
        if (lsgo == null)
        {
            return;
        }

        lsgo.innerGO.SetActive(active);
    }
}

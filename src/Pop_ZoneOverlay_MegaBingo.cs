/*
 * Shows the MegaBingo background: gradient sprite and pattern texture chosen by the saved
 * MegaBingo zone index. The pattern's UV rectangle drifts and breathes each frame, and the canvas
 * moves onto a back camera when an in-game loader is present.
 */
using DG.Tweening;
using UnityEngine;
using VacuumShaders.TextureAdjustments;

public class Pop_ZoneOverlay_MegaBingo : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Image backgroundGradientImage;
    [SerializeField]
    UnityEngine.UI.RawImage backgroundPatternRawImage;
    [SerializeField]
    Vector2 patternTiling;
    [SerializeField]
    Vector2 patternOffsetVelMax;
    [SerializeField]
    Vector2 patternTilingOffsetMax;
    [SerializeField]
    Vector2 patternTilingOffsetVel;

    /// <summary>
    /// Accumulates without bound; the pattern scrolls as the UV origin moves.
    /// </summary>
    Vector2 patternOffset = Vector2.zero;

    Pop_ZoneBackgroundLoaderInGame loader;

    float timer = 0f;

    /// <summary>
    /// The UV size swings around patternTiling by cosine and sine of elapsed time. Example: tiling
    /// (2,2), amplitude (0.2,0.1) and timer 0 give width 2.2 and height 2.0. The origin moves at
    /// patternOffsetVelMax per second.
    /// </summary>
    void Update()
    {
        timer += Time.deltaTime;

        float currOffX = Mathf.Cos(timer) * patternTilingOffsetMax.x;
        float currOffY = Mathf.Sin(timer) * patternTilingOffsetMax.y;

        patternOffset += patternOffsetVelMax * Time.deltaTime;

        Rect r = new Rect();
        r.width = this.patternTiling.x + currOffX;
        r.height = this.patternTiling.y + currOffY;
        r.x = patternOffset.x;
        r.y = patternOffset.y + 0f;
        backgroundPatternRawImage.uvRect = r;
    }


    // Use this for initialization
    void Start()
    {
        // One index picks both the gradient and the pattern, keeping them paired.
        int index = GameVars.bingo.saveState.zoneIndex_megaBingo;
        backgroundGradientImage.sprite = GameVars.bingo.GetGradientSprite(index);

        backgroundPatternRawImage.texture = GameVars.bingo.GetPatternTexture(index);

        loader = FindObjectOfType<Pop_ZoneBackgroundLoaderInGame>();
        if (loader != null)
        {
            SetIngame();
        }
    }

    /// <summary>
    /// Same camera setup as Pop_ZoneOverlay: depth -2 draws this canvas before higher-depth
    /// cameras.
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


}

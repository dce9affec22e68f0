/*
 * Animated XP popup whose normalized lifetime progress drives curves for height offset, x and y
 * scale, and alpha. Destroy is scheduled for timerMax, so the object disappears when the progress
 * reaches 1.
 */
using UnityEngine;

public class Pop_BingoCardXpPopup : MonoBehaviour
{
    [SerializeField]
    AnimationCurve xScale;
    [SerializeField]
    AnimationCurve yScale;
    [SerializeField]
    AnimationCurve yMove;
    [SerializeField]
    private AnimationCurve alpha;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    float timerMax;

    [SerializeField]
    float yMoveMultiplier;
    [SerializeField]
    float scaleMultiplier;

    [SerializeField]
    TMPro.TextMeshPro amountText;


    [SerializeField]
    private GameObject innerGO;

    float timer;

    Vector3 originalPos;

    public void InitFromController(int amount)
    {
        Destroy(gameObject, timerMax);
        Vector3 p = transform.position;
        p.z = 0f;
        transform.position = p;
        originalPos = p;

        amountText.text = amount.ToString();

        timer = 0f;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= timerMax)
        {
            timer = timerMax;
        }

        float s = TNUtils.ScaleTo(0f, 1f, 0f, timerMax, timer);

        Vector3 p = originalPos;
        // Height is measured from originalPos each frame rather than accumulated, so a yMove value
        // of 0.5 with a multiplier of 2 places the popup one unit above its start.
        p.y += yMove.Evaluate(s) * yMoveMultiplier;
        transform.position = p;

        Vector3 sc = new Vector3(xScale.Evaluate(s), yScale.Evaluate(s), 0f);
        innerGO.transform.localScale = sc * scaleMultiplier;

        float a = alpha.Evaluate(s);

        Color c = spriteRenderer.color;
        // The same alpha is applied to the sprite and the text so they fade together.
        c.a = a;
        spriteRenderer.color = c;

        c = amountText.color;
        c.a = a;
        amountText.color = c;
    }
}

/*
 * Animates a powerup amount label from where it spawns to the bingo repository marker, then plays
 * a scale curve and destroys itself. InitFromController starts the animation; until then, state 0
 * leaves Update idle.
 */
using TMPro;
using UnityEngine;

public class Pop_BingoPowerupPopup : MonoBehaviour {
    [SerializeField] TextMeshPro amountText;
    [SerializeField] AnimationCurve moveVelCurve;
    [SerializeField] AnimationCurve stopScaleCurve;
    [SerializeField] AnimationCurve moveYCurve;
    [SerializeField] float moveYMultiplier;
    float timer;
    /// <summary>
    /// 0 is idle, 1 is moving over moveTime seconds, 2 is scaling over stopTime seconds and 3 is
    /// finished.
    /// </summary>
    float state;
    Vector3 fromPos;
    Vector3 toPos;
    float moveTime = 0.5f;
    float stopTime = 1f;
    // Use this for initialization
    void Awake () {
        state = 0;
    }
	
    public void InitFromController(int amount)
    {
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;
        if (amountText != null)
        {
            amountText.text = amount.ToString();
        }
        toPos = LevelController_Bingo.Inst().bingoInfo.repositoryMarkerTransform.position;
        // The start point is taken after z has been zeroed.
        fromPos = transform.position;
        state = 1;
    }

	// Update is called once per frame
	void Update () {
		if (state == 1)
        {
            timer += Time.deltaTime;
            if (timer >= moveTime)
            {
                // Clamping keeps alpha from passing the end of its range on the last move step.
                timer = moveTime;
                state = 2;
            }
            float alpha = TNUtils.ScaleTo(0, 1, 0, moveTime, timer);
            Vector3 pos = Vector3.Lerp(fromPos, toPos, alpha);
            // moveYCurve adds a vertical arc on top of the straight line, scaled by
            // moveYMultiplier.
            pos.y += (moveYCurve.Evaluate(alpha) * moveYMultiplier);
            transform.position = pos;
            if (state == 2)
            {
                // Reset so the scale phase starts from zero on the next frame; under auto-play the
                // pot shimmy and particles are skipped.
                timer = 0;
                if (!LevelController_Bingo.Inst().useAutoPlay)
                {
                    LevelController_Bingo.Inst().bingoInfo.ShimmyPot();
                    GameObject go = Instantiate<GameObject>(LevelController_Bingo.Inst().powerupParticleSystem);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    pos = transform.position;
                    pos.z = 0;
                    go.transform.position = pos;
                }
            }
        }
        else if (state == 2)
        {
            timer += Time.deltaTime;
            if (timer >= stopTime)
            {
                timer = stopTime;
                state = 3;
                // Destruction happens at the end of the frame, after this frame's final scale is
                // set.
                Destroy(this.gameObject);
            }
            float alpha= TNUtils.ScaleTo(0, 1, 0, stopTime, timer);
            float f = stopScaleCurve.Evaluate(alpha);
            transform.localScale = new Vector3(f, f, f);
        }
    }
}

/*
 * Slides the gem up into place from ten units below its spawn position over moveOnTime, with
 * speedCurve shaping the progress, then plays its animation once on arrival.
 */
using UnityEngine;

public class Pop_BingoCardGem : MonoBehaviour
{
    [SerializeField]
    AnimationCurve speedCurve;

    [SerializeField]
    float moveOnTime;

    [SerializeField]
    Animation anim;

    Vector3 endPos;
    Vector3 startPos;

    float timer;
    float timerMax;

    int state;

    public void InitFromController()
    {
        endPos = transform.position;
        startPos = endPos + new Vector3(0f, -10f, 0f);
        this.transform.position = startPos;

        timer = 0f;
        timerMax = moveOnTime;

        state = 0;
    }

    void Update()
    {
        if (state == 0)
        {
            timer += Time.deltaTime;
            // At the end the timer is clamped and state is set to 1. This frame still lands
            // exactly on endPos, and later frames no longer move the gem.
            if (timer >= timerMax)
            {
                timer = timerMax;
                state = 1;

                anim.Play();
            }

            float s = TNUtils.ScaleTo(0f, 1f, 0f, timerMax, timer);
            s = speedCurve.Evaluate(s);

            Vector3 p = Vector3.Lerp(startPos, endPos, s);
            this.transform.position = p;

        }
    }
}

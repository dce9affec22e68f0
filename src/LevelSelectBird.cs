/*
 * Moves the object back and forth along local x around its starting position, picking a random
 * half-width and speed between the serialized bounds. Update steps the position by vel each frame,
 * reverses at either end, and mirrors innerTransform on x so the sprite faces its travel
 * direction. A fresh range and speed are drawn only at the left turn, while the right turn just
 * reverses.
 */
using UnityEngine;

public class LevelSelectBird : MonoBehaviour
{
    [SerializeField]
    private float flyLengthA;
    [SerializeField]
    private float flyLengthB;
    [SerializeField]
    private float speedA;
    [SerializeField]
    private float speedB;
    [SerializeField]
    private RectTransform innerTransform;

    Vector3 startPos;
    Vector3 leftPos;
    Vector3 rightPos;
    float vel;

    void Start()
    {
        startPos = transform.localPosition;
        GetNewEndPos();
        GetNewSpeed();
    }

    void GetNewSpeed()
    {
        vel = TNRandom.RandBetweenFloat(speedA, speedB);
    }

    void GetNewEndPos()
    {
        float length = TNRandom.RandBetweenFloat(flyLengthA, flyLengthB);

        // The ends are symmetric about startPos, so a length of 3 from x 10 gives ends at 7 and
        // 13.
        leftPos = startPos - new Vector3(length, 0f, 0f);
        rightPos = startPos + new Vector3(length, 0f, 0f);
    }

    void Update()
    {
        Vector3 pos = transform.localPosition;
        pos += new Vector3(vel, 0f, 0f) * Time.deltaTime;

        if (vel > 0f)
        {
            innerTransform.localScale = new Vector3(1f, 1f, 1f);
            if (pos.x >= rightPos.x)
            {
                vel *= -1f;
            }
        }
        else
        {
            innerTransform.localScale = new Vector3(-1f, 1f, 1f);
            if (pos.x <= leftPos.x)
            {
                vel *= -1f;
                GetNewEndPos();
                GetNewSpeed();
            }
        }

        transform.localPosition = pos;
    }
}

/*
 * Fades one coloured segment's alpha at three units per second, so a full fade takes about a third
 * of a second.
 */
using UnityEngine;

public class PowerupHolderSegment : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer sr;

    float alpha;
    float speed;

    /// <summary>
    /// 1 fades in toward 1, 0 fades out toward 0; speed stays 0 until InitFromController runs.
    /// </summary>
    int state = 1;

    /// <summary>
    /// i indexes rainbowColors; the segment starts fully opaque.
    /// </summary>
    public void InitFromController(int i)
    {
        Color c = GlobalDatabase.GetAsset().bingoGlobalDatabase.rainbowColors[i];
        c.a = 1f;
        sr.color = c;
        SetFull();
        speed = 3f;
    }

    public void SetFull()
    {
        state = 1;
        alpha = 1;

    }

    public void StartFadeout()
    {
        state = 0;
    }

    private void Update()
    {
        if (state == 1)//fadein
        {
            alpha += Time.deltaTime * speed;
            if(alpha > 1f)
            {
                alpha = 1f;
            }
        }
        else if (state == 0)//fadeout
        {
            alpha -= Time.deltaTime * speed;
            if (alpha < 0f)
            {
                alpha = 0f;
            }
        }

        Color c = sr.color;
        c.a = alpha;
        sr.color = c;
    }

}

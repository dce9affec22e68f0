/*
 * Toggles a card holder between two slots, chosen either by a tap on this object or by a
 * horizontal drag, and eases the holder toward the chosen slot each frame. A help object is shown
 * at start and hidden after ten seconds.
 */
using DG.Tweening;
using UnityEngine;


public class MultiCardScrollController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer arrowSprite;
    [SerializeField]
    private GameObject cardHolderGO;
    [SerializeField]
    private float[] yPositions;
    [SerializeField]
    private GameObject helpInfoGO;
    float helpInfoTimer;

    int positionIndex = 0;

    private float ypos;

    void Start()
    {
        ypos = yPositions[0];
        SetPos(0);

        helpInfoGO.SetActive(true);
        helpInfoTimer = 10f;
    }

    public void MouseMoved(Vector3 delta)
    {
        float xpowdist = Mathf.Abs(delta.x);
        // Drags shorter than 50 units in x are ignored. A leftward drag moves from slot 0 to slot
        // 1, and a rightward drag moves back.
        if (xpowdist < 50f)
        {
            return;
        }

        if (positionIndex == 0)
        {
            if (delta.x < 0f)
            {
                SetPos(1);
            }
        }
        else
        {
            if (delta.x > 0f)
            {
                SetPos(0);
            }
        }

    }

    void OnMouseDown()
    {
        if (positionIndex == 0)
        {
            SetPos(1);
        }
        else
        {
            SetPos(0);
        }
    }

    void SetPos(int pos)
    {
        positionIndex = pos;

        arrowSprite.flipY = (pos == 0);
    }

    void Update()
    {
        helpInfoTimer -= Time.deltaTime;
        if (helpInfoTimer < 0f)
        {
            // The large value keeps the timer from reaching zero again, so the help object is
            // hidden only once.
            helpInfoTimer = 999999f;
            helpInfoGO.SetActive(false);
        }

        float targ = yPositions[positionIndex];

        Vector3 p = cardHolderGO.transform.localPosition;
        // Each frame closes 10 × deltaTime of the remaining gap, about a sixth at 60 frames per
        // second, so the motion slows as it nears the target.
        p.x += ((targ - p.x) * Time.deltaTime * 10f);

        cardHolderGO.transform.localPosition = p;
    }
}

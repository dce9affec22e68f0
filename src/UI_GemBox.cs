/*
 * Shows the player's gem count after a fixed prefix, turns the gem icon about the Y axis, and
 * offers an optional button for more gems. The text is rebuilt from GameVars.bingo every frame, so
 * it follows any change to the total without an event. When the get-more object is linked, it is
 * visible only while its animation plays.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_GemBox : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI gemText;

    [SerializeField]
    private Image image;

    [SerializeField]
    private string preText;

    [SerializeField]
    private Button getMoreGemsButton;

    [SerializeField]
    private Animation getMoreAnim;

    [SerializeField]
    private GameObject getMoreGO;

    private bool doRotate;
    private float yrot;

	// Use this for initialization
	void Start ()
    {
        doRotate = false;
        yrot = 0.0f;
        // The button and the get-more object are optional, so both are null-checked before use.
        if (getMoreGemsButton != null)
            UIHelper.AddButton(getMoreGemsButton, GetMoreGemsPressed);

        gemText.text = preText + GameVars.bingo.GetGems();

        if (getMoreGO != null)
        {
            getMoreGO.SetActive(false);
            getMoreAnim.Stop();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (getMoreGO != null)
        {
            if (getMoreAnim.isPlaying)
                getMoreGO.SetActiveCached(true);
            else
                getMoreGO.SetActiveCached(false);
        }

        gemText.text = preText + GameVars.bingo.GetGems();
        UpdateIcon();
	}

    void GetMoreGemsPressed(GameObject go)
    {
        // When this SKU check holds, the configured free gem amount is added at once and no
        // purchase overlay opens.
        if (SKUHelper.isAmazonUnderground())
        {
            GameVars.bingo.AddGems(GlobalDatabase.GetAsset().bingoGlobalDatabase.UndergroundFreeGems);
            return;
        }

        GlobalUIController.StartOverlayDontCallThisDirectly("pop_scene_buy_gems_overlay");
    }

    void UpdateIcon()
    {
        // With doRotate set, yrot wraps past 360 for a steady spin. Otherwise it climbs at 360
        // degrees per second and holds at 360, so the icon makes one full turn and rests, which is
        // what Start's false value gives.
        if (doRotate)
        {
            yrot += 360.0f * Time.deltaTime;
            if (yrot >= 360.0f)
                yrot -= 360.0f;
        }
        else
        {
            yrot += 360.0f * Time.deltaTime;
            if (yrot >= 360.0f)
                yrot = 360.0f;
        }

        Quaternion rot = new Quaternion();
        rot.eulerAngles = new Vector3(0, yrot, 0);
        image.gameObject.transform.rotation = rot;
    }
}

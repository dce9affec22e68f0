/*
 * Each frame, keeps a special-offer button in step with SpecialOfferHandler, enabling it and its
 * inner content only while an offer is available and showing the time left. On Amazon Underground
 * builds Start destroys the button instead.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class ButtonSpecialOffer : MonoBehaviour 
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject innerGO;

    [SerializeField]
    private TextMeshProUGUI timeText;

	void Start ()    
    {
        if (SKUHelper.isAmazonUnderground())
        {
            Destroy(this.gameObject);
            return;
        }
	}

	void Update () 
    {
        bool showSpecialOffer = true;

        if ( SpecialOfferHandler.IsOfferAvailable() == false)
        {
            showSpecialOffer = false;
        }
    
        if( showSpecialOffer == true )
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }

        innerGO.SetActiveCached(showSpecialOffer);

        var ts = SpecialOfferHandler.GetTimeSpanRemaining();
        // There is no zero padding and days are dropped, e.g. 1 day 2 h 5 min 3 s shows "2:5:3".
        timeText.text = ts.Hours.ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
	}
}

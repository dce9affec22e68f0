/*
 * Sells use of the saved lucky card at a fixed coin cost. Start clears
 * GameVars.bingo.isUsingLuckyCard and disables the button when no lucky card has been saved. A
 * press either pays and sets the flag, or opens the buy-coins overlay.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class ButtonUseMyLuckyCard : MonoBehaviour 
{
    [SerializeField]
    public Button button;

    [SerializeField]
    private Image toggleImage;

    [SerializeField]
    private TextMeshProUGUI costText;

    [SerializeField]
    private GameObject costAreaGO;

    [SerializeField]
    private GameObject notAvailableGO;

    /// <summary>
    /// Coin price per use, also written into costText.
    /// </summary>
    private int cost = 999;
    
    public void Start()
    {
        GameVars.bingo.isUsingLuckyCard = false;
        UIHelper.AddButton(button, UseMyLuckyCardPressed);
        costText.text = cost.ToString();

        Set( false );

        costAreaGO.SetActive(true);
        button.interactable = true;
        notAvailableGO.SetActive(false);

        if ( GameVars.bingo.HasLuckyCardBeenSet() == false )
        {
            notAvailableGO.SetActive(true);
            button.interactable = false;            
        }
    }

    private void UseMyLuckyCardPressed()
    {
        // Exactly enough coins is enough, e.g. 999 cash pays and leaves 0.
        if ( GameVars.GetCash() >= cost )   
        {
            Set(true);

            GameVars.bingo.isUsingLuckyCard = true;
            GameVars.SpendCash(cost);
            button.interactable = false;
            costAreaGO.SetActive(false);
        }
        else
        {
            // show buy coins popup.
            GlobalUIController.StartOverlayDontCallThisDirectly("pop_scene_buy_coins_overlay");
        }
    }

    /// <summary>
    /// Shows or hides only the toggle image; the flag and button are set separately.
    /// </summary>
    public void Set(bool set)
    {
        toggleImage.enabled = set;
    }

}

/*
 * Lets the player keep the last dealt cards: pressing stores
 * GameVars.bingo.lastUsedCardsRandomSeeds as the saved lucky card seed and locks the button.
 */
using UnityEngine.UI;
using UnityEngine;

public class ButtonKeepMyLuckyCard : MonoBehaviour 
{
    [SerializeField]
    private Button buttonKeepMyCard;

    [SerializeField]
    private GameObject useGO;

    private void Start()    
    {
        UIHelper.AddButton(buttonKeepMyCard, KeepMyCardPressed);
        useGO.SetActive(true);
        buttonKeepMyCard.interactable = true;
    }

    public void KeepMyCardPressed()
    {
        GameVars.bingo.saveState.savedLuckyCardSeed = GameVars.bingo.lastUsedCardsRandomSeeds;

        useGO.SetActive(false);

        Debug.Log("Last cards saved");
        buttonKeepMyCard.interactable = false;

        // Removing the ButtonAnimator stops press tweens on the now disabled button.
        var ba = GetComponent<ButtonAnimator>();
        if( ba != null )
        {
            Destroy( ba );
        }

    }

    void Update() 
    {
    }

}

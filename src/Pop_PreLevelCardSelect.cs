/*
 * Card-layout selector that activates only the card object at the given index, hiding all the
 * others, with a cost label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Pop_PreLevelCardSelect : UI_Selectable_Base {

    [SerializeField] public TextMeshProUGUI textCost;
    [SerializeField] public GameObject[] cards;

    public void SetCardsLayout(int index) {
        for(int i = 0; i < cards.Length; i++) {
            cards[i].SetActive(index == i);
        }
    }
}

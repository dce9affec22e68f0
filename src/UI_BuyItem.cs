/*
 * Holds the UI references of one store pack, which the buy overlays fill, along with the IAP entry
 * and the bonus-adjusted amount they attach to it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Utils;
using AdvancedInspector;

public class UI_BuyItem : UI_Selectable_Base
{
    [SerializeField]
    [Group("Setup")]
    List<Sprite> iconSprites;
    [SerializeField]
    public TextMeshProUGUI textCost;
    [SerializeField]
    public GameObject originalAmountGO;
    [SerializeField]
    public TextMeshProUGUI textOriginalAmount;
    [SerializeField]
    public TextMeshProUGUI textAmount;
    [SerializeField]
    public GameObject saleGO;
    [SerializeField]
    public Image iconImage;

    public JsonImport_IAP iapItem;
    public int rewardAmt;

    public void SetIcon(int index)
    {
        // The index is the pack's position in its group, so iconSprites needs an entry at that
        // index.
        iconImage.sprite = iconSprites[index];
    }
}

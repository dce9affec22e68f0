/*
 * Holds the UI references and state for one powerup shop box: linked database item, cost and sale
 * flag. The code shows no behaviour beyond the fields it inherits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.UI.Extensions;
using TMPro;

public class PowerupBox : UI_Selectable_Base
{
    [SerializeField]
    public TextMeshProUGUI costText;
    [SerializeField]
    public TextMeshProUGUI powerupNameText;
    [SerializeField]
    public Image boxImage;
    [SerializeField]
    public CanvasGroup canvasGroup;
    [SerializeField]
    public GameObject discountedGO;
    [SerializeField]
    public GameObject availableGO;
    [SerializeField]
    public GameObject unAvailableGO;

    public PowerupDatabaseItem powerupItem;

    public int cost;
    public bool onSale;

}

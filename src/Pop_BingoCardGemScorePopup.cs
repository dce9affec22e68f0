/*
 * Shows a score amount at the spawn point with z set to 0, and destroys itself after three
 * seconds.
 */
using UnityEngine;

public class Pop_BingoCardGemScorePopup : MonoBehaviour
{
    [SerializeField]
    TMPro.TextMeshPro amountText;

    public void InitFromController(int amount)
    {
        Destroy(gameObject, 3f);
        Vector3 p = transform.position;
        p.z = 0f;
        transform.position = p;

        amountText.text = amount.ToString();

    }
}

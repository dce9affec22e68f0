/*
 * Floating cash amount that rises one unit per second and is destroyed two seconds after
 * InitFromController, so it travels about two units, with z forced to 0.
 */
using UnityEngine;

public class Pop_BingoCardCashPopup : MonoBehaviour
{
    [SerializeField]
    TMPro.TextMeshPro amountText;

    public void InitFromController(int amount)
    {
        Destroy(gameObject, 2f);
        Vector3 p = transform.position;
        p.z = 0f;
        transform.position = p;

        amountText.text = amount.ToString();

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 p = transform.position;
        p += (new Vector3(0f, 1f, 0f) * Time.deltaTime);
        transform.position = p;
    }
}

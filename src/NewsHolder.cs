/*
 * Shows one randomly chosen local sprite in the news image, drawing an index with bounds 0 and
 * Length−1, and removes itself when no sprites are assigned.
 */
using UnityEngine;

public class NewsHolder : MonoBehaviour
{
    [SerializeField]
    private Sprite[] localNewsItemSprites;

    [SerializeField]
    private UnityEngine.UI.Image newsItemImage;

    void Start ()
    {
        if (localNewsItemSprites.Length <= 0)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        int index = TNRandom.RandBetweenInt(0, localNewsItemSprites.Length - 1);
        newsItemImage.sprite = localNewsItemSprites[index];
    }
}

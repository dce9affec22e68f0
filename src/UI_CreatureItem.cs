/*
 * Gives a creature portrait random colors and one random decal, and makes its eyelid blink while
 * the object runs. Setup picks one body color shared by body, head, eyelid and rear leg, then
 * draws separate colors for the hoof, for each tail piece and for each hair piece. Start launches
 * a coroutine that loops hiding and showing the eyelid with random pauses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using AdvancedInspector;

public class UI_CreatureItem : MonoBehaviour
{
    [SerializeField, Group("Links")]
    private Image bodyImage;

    [SerializeField, Group("Links")]
    private Image headImage;

    [SerializeField, Group("Links")]
    private Image rearLegImage;

    [SerializeField, Group("Links")]
    private Image hornImage;

    [SerializeField, Group("Links")]
    private Image[] tailImages;

    [SerializeField, Group("Links")]
    private Image hoofImage;

    [SerializeField, Group("Links")]
    private Image[] hairImages;

    [SerializeField, Group("Links")]
    private Image[] decalImages;

    [SerializeField, Group("Links")]
    private Image eyelidImage;
    
    [SerializeField, Group("Links")]
    public CanvasGroup canvasGroup;
    
    [SerializeField, Group("Colors")]
    private Color[] bodyColors;
    
    [SerializeField, Group("Colors")]
    private Color[] tailColors;

    [SerializeField, Group("Colors")]
    private Color[] hoofColors;

    [SerializeField, Group("Colors")]
    private Color[] hairColors;
    
    void Start()
    {
        StartCoroutine(UpdateBlinkCR());
    }

    /// <summary>
    /// The eyelid is hidden for 1 to 3 seconds, then shown for 0.1 to 0.2 seconds. The loop never
    /// exits by itself; Unity stops it when the object is deactivated or destroyed.
    /// </summary>
    private IEnumerator UpdateBlinkCR()
    {
        while (true)
        {
            eyelidImage.enabled = false;
            yield return new WaitForSeconds(TNRandom.RandBetweenFloat(1.0f, 3.0f));
            eyelidImage.enabled = true;
            yield return new WaitForSeconds(TNRandom.RandBetweenFloat(0.1f, 0.2f));
        }
    }

    /// <summary>
    /// Length - 1 is passed as the upper bound, which is the last valid index of cols.
    /// </summary>
    Color GetRandomColor(Color[] cols)
    {
        return cols[TNRandom.RandBetweenInt(0, cols.Length - 1)];
    }

    public void Setup(int index)
    {
        Color randomColor = GetRandomColor(bodyColors);
        bodyImage.color = randomColor;
        headImage.color = randomColor;
        eyelidImage.color = randomColor;

        rearLegImage.color = randomColor;
        hoofImage.color = GetRandomColor(hoofColors);

        foreach (Image image in tailImages)
        {
            image.color = GetRandomColor(tailColors);
        }

        foreach (Image image in hairImages)
        {
            image.color = GetRandomColor(hairColors);
        }

        // One index is drawn, and every decal except that one is switched off. For example, with 3
        // decals and index 1, only decalImages[1] stays enabled.
        int randomDecalIndex = TNRandom.RandBetweenInt(0, decalImages.Length - 1);
        for (int i = 0; i < decalImages.Length; i++)
            decalImages[i].enabled = i == randomDecalIndex;
    }
	
	void Update()
    {
	    
	}
}

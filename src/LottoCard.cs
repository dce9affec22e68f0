/*
 * Deals five distinct numbers from 0 to 89 by shuffling the full range and taking the first five,
 * then counts down the remaining goes as balls appear.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class LottoCard : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshPro[] numberTexts;
    [SerializeField]
    private TMPro.TextMeshPro numGoesText;
    [SerializeField]
    GameObject cardGO;

    int numGoesRemaining;

    List<int> numbers;

    void Start()
    {
        cardGO.SetActive(true);

        List<int> allNums = new List<int>();
        for (int i = 0; i < 90; ++i)
        {
            allNums.Add(i);
        }

        TNUtils.Shuffle<int>(allNums, 1000);

        numbers = new List<int>();

        for (int i = 0; i < 5; ++i)
        {
            numbers.Add(allNums[i]);
        }

        for (int i = 0; i < 5; ++i)
        {
            numberTexts[i].text = numbers[i].ToString();
        }

        numGoesRemaining = 5;
    }

    public void BallAppeared(BingoBall b)
    {
        // Each ball costs one go. The count is clamped at zero, and the card is hidden on the call
        // that would take it below zero, which is the sixth call after Start.
        --numGoesRemaining;
        if (numGoesRemaining < 0)
        {
            numGoesRemaining = 0;
            cardGO.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

        numGoesText.text = numGoesRemaining.ToString();
    }
}

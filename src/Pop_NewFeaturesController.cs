/*
 * On Start, opens a Pop_NewFeaturesOverlay for each configured feature other than NA that the save
 * state marks as unseen, then marks it seen. Several unseen features stack several overlays. The
 * save is written once, and only if at least one feature was marked.
 */
using TNamespace;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pop_NewFeaturesController : MonoBehaviour 
{
	[SerializeField] private NewFeatures[] newFeatures;

	[SerializeField] private Pop_NewFeaturesOverlay overlayPrefab;
	[SerializeField] private Canvas canvas;

	private void Start()
	{
		TestForNewFeature();
	}

	private void TestForNewFeature()
	{
		bool isSaveStateOutOfDate = false;

		foreach (NewFeatures feature in newFeatures)
		{
			if (feature != NewFeatures.NA)
			{
				// The enum value is used as an index, so seenNewFeaturePopups must be longer than
				// the largest configured feature value.
				bool isFeatureSeen = GameVars.bingo.saveState.seenNewFeaturePopups[(int)feature];

				if (!isFeatureSeen)
				{
					Pop_NewFeaturesOverlay newFeaturesOverlay = Instantiate(overlayPrefab);
					newFeaturesOverlay.InitFromButton(feature, canvas);

					isSaveStateOutOfDate = true;

					GameVars.bingo.saveState.seenNewFeaturePopups[(int)feature] = true;
				}
			}
		}

		if (isSaveStateOutOfDate)
		{
			SaveData.LocalSaveAll();
		}
	}
}

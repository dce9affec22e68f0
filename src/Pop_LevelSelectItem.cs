/*
 * Holds one level-select entry's references, which Pop_LevelSelect fills in; zoneIndex and
 * isAvailable are set by its refresh and read by its press handlers. From Start onward, a
 * coroutine adds a rainbow effect under rainbowEffectHolder once a second.
 */
using System.Collections;
using System.Collections.Generic;
using TNamespace;
using TNamespace.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Pop_LevelSelectItem : UI_Selectable_Base
{
	[SerializeField] public TextMeshProUGUI xpRequiredText;
	[SerializeField] public TextMeshProUGUI puzzlePieceText;
	[SerializeField] public GameObject puzzlePieceGO;
	[SerializeField] public Button pictureButton;
	[SerializeField] public Pop_UIItemAvailable itemAvailable;
	[SerializeField] public TextMeshProUGUI levelNameText;
	[SerializeField] public Image[] pictureImages;
	[SerializeField] public UILineRenderer lineRenderer;
	[SerializeField] public GameObject testMarker;
	[SerializeField] public Image flagImage;

	[SerializeField] public UI_RainbowEffectSprite rainbowEffectPrefab;
	[SerializeField] public Transform rainbowEffectHolder;

	public float testPos;
	public int zoneIndex;
	public bool isAvailable;

	public void Start()
	{
		StartCoroutine(GenerateEffectsCR());
	}

	/// <summary>
	/// Loops without end while the object is active, creating one effect per second; it never
	/// destroys the effects it creates.
	/// </summary>
	private IEnumerator GenerateEffectsCR()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);

			UI_RainbowEffectSprite spr = Instantiate(rainbowEffectPrefab);
			spr.transform.SetParent(rainbowEffectHolder);
			// Scale and position are reset after reparenting so the effect sits at the holder's
			// origin at its normal size.
			spr.transform.localScale = Vector3.one;
			spr.transform.localPosition = Vector3.zero;

			spr.Init(this);
		}
	}

	public void Update()
	{
	}
}

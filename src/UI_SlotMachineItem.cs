/*
 * Holds one reel symbol: its image, its fruit index, and the whole-number row position the reel
 * writes each layout and uses for culling.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SlotMachineItem : MonoBehaviour 
{
	[SerializeField]
	public UnityEngine.UI.Image iconImage;

	public int pos;
	public int fruitIndex;

	public void InitFromController( int index, int _fruitIndex, Sprite spr )
	{
		this.fruitIndex = _fruitIndex;
		this.iconImage.sprite = spr;
	}
}

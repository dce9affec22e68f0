/*
 * Plays a one-shot sticker pickup effect. Three tweens run together: the sprite fades in over 0.3
 * s and holds for 1 s, scales from 0 to 0.5 and then to 0.3, and moves to toPos over 1.5 s with a
 * quartic ease-out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_StickerCollect : MonoBehaviour 
{
	[SerializeField]
	private Image image;

	public void InitFromController( Sprite spr, Vector3 toPos )
	{
		this.image.sprite = spr;
		float smallSize = 0.5f;
		float bigSize = 0.3f;

		Sequence s = DOTween.Sequence();

		s.Append( this.image.DOFade( 0, 0f ) );
		s.Append( this.image.DOFade( 1, 0.3f ) );
		s.Append( this.image.DOFade( 1, 1f ) );

		Sequence s2 = DOTween.Sequence();

		s2.Append( this.transform.DOScale( 0f, 0f ) );
		s2.Append( this.transform.DOScale( smallSize, 0.3f ) );
		s2.Append( this.transform.DOScale( bigSize, 1f ) );

		this.transform.DOMove( toPos, 1.5f ).SetEase( Ease.OutQuart );
	}
}

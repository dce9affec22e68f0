using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Shown on the level over screen when the round took the player up an xp level; gone once closed
/// </summary>

public class UI_XpLevelUpOverlay : MonoBehaviour {
	[SerializeField] private AudioPlayerGroup audioGroup;
	[SerializeField] private TextMeshProUGUI  levelText;
	[SerializeField] private Button           closeButton;
	[SerializeField] private GameObject       innerGO;

	public void InitFromController() {
		if (!LevelCompleteStats.xpLevelAwarded) {
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		UIHelper.AddButton(closeButton, ClosePressed, true);

		levelText.text = (GameVars.bingo.GetXPLevel() + 1).ToString();

		innerGO.transform.DOScale(0, 0);
		innerGO.transform.DOScale(1f, 0.4f).SetEase(Ease.InOutBack);
		audioGroup.Play("LevelUp");
	}

	private void ClosePressed(GameObject go) {
		gameObject.SetActive(false);
	}
}

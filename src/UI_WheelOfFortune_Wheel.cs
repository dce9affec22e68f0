/*
 * Runs a prize wheel. InitFromController wires the spin button to the controller, InitWheel fills
 * the controller's per-segment values, labels and images from segRewards, and Update turns the
 * wheel through a small state machine. A spin charges cash, runs at startVel for spinTime plus a
 * random extra, then brakes until vel reaches minVel. SpinStopped then snaps the wheel to the
 * nearest segment and pays that segment's reward. Update does nothing until InitFromController has
 * set ctrl, and InitWheel must run before a spin stops, because SpinStopped reads segValues.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class UI_WheelOfFortune_Wheel : MonoBehaviour
{
	[SerializeField]	public TextMeshProUGUI	spinCostText;
	[SerializeField]	Button 					buttonSpin;
	[SerializeField]	Transform 				wheelTransform;

	// one per segment, in UI_WheelOfFortune.segRewards order
	[SerializeField]	TextMeshProUGUI[]		segmentTexts;
	[SerializeField]	Image[]					segmentImages;

	enum State {
		Waiting,
		Spinning,
		Spinning_Stopping,
		Stopped
	}

	UI_WheelOfFortune ctrl;
	State state;
	float angle;
	float vel;
	float timer;

	public void InitFromController (UI_WheelOfFortune _ctrl)
	{
		ctrl = _ctrl;
		state = State.Waiting;
		angle = 0;
		UIHelper.AddButton (buttonSpin, SpinPressed, false);
	}

	public void InitWheel ()
	{
		// segValues is rebuilt here with one entry per segRewards item, so its indices match
		// segRewards. Each reward type's int indexes typeRewardAmts and typeSprites, and segments
		// past the ends of the text or image arrays are skipped.
		ctrl.segValues = new List<int> ();
		for (int i = 0; i < ctrl.segRewards.Count; i++) {
			int type = (int)ctrl.segRewards [i];
			ctrl.segValues.Add (ctrl.typeRewardAmts [type]);

			if (i < segmentTexts.Length) {
				segmentTexts [i].text = ctrl.segValues [i].ToString ();
			}
			if (i < segmentImages.Length && type < ctrl.typeSprites.Length) {
				segmentImages [i].sprite = ctrl.typeSprites [type];
			}
		}
	}

	void SpinPressed (GameObject go)
	{
		// Presses during a spin are ignored, while Stopped allows another spin.
		if (state == State.Spinning || state == State.Spinning_Stopping) {
			return;
		}
		if (!ctrl.CanAffordSpin ()) {
			return;
		}

		GameVars.SpendCash (ctrl.GetSpinCost ());
		ctrl.Intersitial_SpinClicked ();
		ctrl.audioGroup.Play ("ClickedSpin");

		foreach (GameObject ps in ctrl.particleSytems) {
			ps.SetActive (false);
		}

		vel = ctrl.startVel;
		// For example, spinTime 3 and spinRandomTime 1 give 3 to 4 seconds at full speed before
		// braking starts.
		timer = ctrl.spinTime + TNRandom.RandBetweenFloat (0, ctrl.spinRandomTime);
		state = State.Spinning;

		ctrl.Refresh ();
		SaveData.LocalSaveAll ();
	}

	void Update ()
	{
		if (ctrl == null) {
			return;
		}

		if (state == State.Waiting) {
			// idle turn before the first spin
			angle += ctrl.preStartVel * Time.deltaTime;
		} else if (state == State.Spinning) {
			angle += vel * Time.deltaTime;
			timer -= Time.deltaTime;
			if (timer <= 0) {
				state = State.Spinning_Stopping;
			}
		} else if (state == State.Spinning_Stopping) {
			// vel drops by decel per second. In the frame it reaches minVel the wheel stops
			// without turning further.
			vel -= ctrl.decel * Time.deltaTime;
			if (vel <= ctrl.minVel) {
				vel = 0;
				state = State.Stopped;
				SpinStopped ();
			} else {
				angle += vel * Time.deltaTime;
			}
		}

		// The remainder keeps a negative angle negative, and GetSegmentIndex allows for that.
		angle = angle % 360f;
		wheelTransform.localRotation = Quaternion.Euler (0, 0, -angle);

		buttonSpin.interactable = (state == State.Waiting || state == State.Stopped) && ctrl.CanAffordSpin ();
	}

	// the segment under the pointer: segment i is centred on i * (360 / numSegments)
	int GetSegmentIndex ()
	{
		int numSegments = ctrl.segRewards.Count;
		float segAngle = 360f / numSegments;
		// For example, with 8 segments of 45 degrees, angle 100 gives 2.22, which rounds to 2.
		// Angle -100 gives -2, which becomes 6 below.
		int index = Mathf.RoundToInt (angle / segAngle) % numSegments;
		if (index < 0) {
			index += numSegments;
		}
		return index;
	}

	void SpinStopped ()
	{
		if (ctrl.segRewards.Count == 0) {
			return;
		}
		int index = GetSegmentIndex ();
		// The wheel snaps to the centre of the chosen segment so that the pointer lines up with
		// the reward paid.
		angle = index * (360f / ctrl.segRewards.Count);

		UI_WheelOfFortune.RewardType type = ctrl.segRewards [index];
		int amt = ctrl.segValues [index];

		if (type == UI_WheelOfFortune.RewardType.Gem) {
			GameVars.bingo.AddGems (amt);
		}
		if (type == UI_WheelOfFortune.RewardType.Cash) {
			GameVars.AddCash (amt);
		}
		if (type == UI_WheelOfFortune.RewardType.Star) {
			LevelAndValue lv = ctrl.GetLevelAndValue ();
			RewardGroup rg = ctrl.GetRewardGroup ();
			// When AddValueWithRewardGroup returns true, the item at lv.level - 1 is shown in a
			// reward overlay on the controller's canvas.
			if (lv.AddValueWithRewardGroup (amt, rg)) {
				RewardItem item = rg.items [lv.level - 1];
				Pop_RewardOverlay overlay = Instantiate (ctrl.rewardOverlayPrefab);
				overlay.InitFromButton (ctrl.canvas.transform, "Wheel Award!", item);
			}
		}

		// A segment worth 0 counts as a loss, whatever its type.
		if (amt == 0) {
			ctrl.audioGroup.Play ("Lose");
		} else {
			ctrl.audioGroup.Play ("Win");
			foreach (GameObject ps in ctrl.particleSytems) {
				ps.SetActive (true);
			}
		}

		ctrl.Refresh ();
		ctrl.Intersitial_TestShow ();
		SaveData.LocalSaveAll ();
	}
}

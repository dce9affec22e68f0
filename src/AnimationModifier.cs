/*
 * At start, randomizes the first animation state on this object: optionally a random start time
 * within its length, and optionally its speed multiplied by a random factor between speedModA and
 * speedModB.
 */
using UnityEngine;

public class AnimationModifier : MonoBehaviour
{
	private void Start()
	{
		Animation anim = base.GetComponent<Animation>();
		AnimationState animState = TNUtils.GetAnimStateByIndex(anim, 0);
		if (this.startRandomTime)
		{
			animState.time = TNRandom.RandBetweenFloat(0f, animState.length);
		}
		if (this.useSpeedModifier)
		{
			animState.speed *= TNRandom.RandBetweenFloat(this.speedModA, this.speedModB);
		}
	}

	[SerializeField]
	private bool useSpeedModifier;

	[SerializeField]
	private bool startRandomTime;

	[SerializeField]
	private float speedModA = 1f;

	[SerializeField]
	private float speedModB = 1f;
}

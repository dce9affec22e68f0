using UnityEngine;

public class AnimationModifier : MonoBehaviour
{
	private void Start()
	{
		Animation component = base.GetComponent<Animation>();
		AnimationState animStateByIndex = TNUtils.GetAnimStateByIndex(component, 0);
		if (this.startRandomTime)
		{
			animStateByIndex.time = TNRandom.RandBetweenFloat(0f, animStateByIndex.length);
		}
		if (this.useSpeedModifier)
		{
			animStateByIndex.speed *= TNRandom.RandBetweenFloat(this.speedModA, this.speedModB);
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

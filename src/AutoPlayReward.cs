/// <summary>
/// One reward earned during auto play, tagged with its source label, the round count and the
/// simulated time. It is built from either a reward item or a task definition, and the task version
/// takes its value from the task rather than from its reward. GetRewardString gives, for example,
/// "[+Sticker]  [Round 3]  [Time 00:01:05]  -  50 InstantCoins". Clear sets the type back to
/// DailyCherries.
/// </summary>
public struct AutoPlayReward
{
	public static AutoPlayReward NewFromRewardItem(string _type, int round, float time, RewardItem ri)
	{
		return new AutoPlayReward
		{
			type = _type,
			rewardedAtRound = round,
			rewardedAtTime = { time = time },
			rewardValue = ri.rewardValue,
			rewardType = ri.rewardType
		};
	}

	public static AutoPlayReward NewFromTaskItem(string _type, int round, float time, Pop_TaskDef taskDef)
	{
		return new AutoPlayReward
		{
			type = _type,
			rewardedAtRound = round,
			rewardedAtTime = { time = time },
			rewardValue = taskDef.value,
			rewardType = taskDef.reward.rewardType
		};
	}

	public string GetRewardString()
	{
		return string.Concat(new object[]
		{
			"[+",
			this.type,
			"]  [Round ",
			this.rewardedAtRound,
			"]  [Time ",
			this.rewardedAtTime.ToString(),
			"]  -  ",
			this.rewardValue.ToString(),
			" ",
			this.rewardType.ToString()
		});
	}

	public override string ToString()
	{
		return this.GetRewardString();
	}

	public void Clear()
	{
		this.type = string.Empty;
		this.rewardedAtRound = 0;
		this.rewardedAtTime.Clear();
		this.rewardValue = 0;
		this.rewardType = RewardType.DailyCherries;
	}

	public string type;

	public int rewardedAtRound;

	public DisplayTime rewardedAtTime;

	public int rewardValue;

	public RewardType rewardType;
}

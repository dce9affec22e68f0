using System;
using UnityEngine;

// One row of the XP table: the reward for levelling up to maxLevel
[Serializable]
public class XPUpgradeInfo
{
	[SerializeField] public int maxLevel;
	[SerializeField] public int gemReward;
	[SerializeField] public int cashReward;
}

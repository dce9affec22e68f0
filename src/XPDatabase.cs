/*
 * A serializable list of XP table rows, each giving the gem and cash rewards for a level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class XPDatabase
{
	[SerializeField] public List<XPUpgradeInfo> xpLevels = new List<XPUpgradeInfo>();
}

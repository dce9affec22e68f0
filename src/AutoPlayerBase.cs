/*
 * Two global static flags for auto-play, both false at start.
 */
using UnityEngine;

public class AutoPlayerBase : MonoBehaviour
{
	public static bool isActive = false;
	public static bool doSubTasks = false;
}

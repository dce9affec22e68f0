/*
 * Holds a static build-time string, empty until something assigns it.
 */
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class BuildDate : MonoBehaviour 
{
	public static string buildTime = string.Empty;
}

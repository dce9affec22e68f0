/*
 * Runs GameVars' one-time startup initialization when this component starts.
 */
using UnityEngine;
using Firebase.Database;
using Firebase.Auth;
using Facebook.Unity;

public class GameVarsLoader : MonoBehaviour {

	void Start () {
		GameVars.InitOnce();
	}
}

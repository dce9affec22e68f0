using UnityEngine;
using Firebase.Database;
using Firebase.Auth;
using IAP;
using Facebook.Unity;

public class GameVarsLoader : MonoBehaviour {

	void Start () {
	}
}

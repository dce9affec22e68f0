using UnityEngine;

/// <summary>
/// Start and Update are empty; poo is its only state.
/// </summary>
public class BuildDateTime : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public int poo;
}

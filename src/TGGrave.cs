using UnityEngine;

/// <summary>
/// Carries no state, and its lifecycle methods are empty.
/// </summary>
public class TGGrave : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

public class TGCloud : MonoBehaviour {

    /// <summary>
    /// Speed multiplier for each cloud, given a random value when the emitter creates it.
    /// </summary>
    public float speed = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

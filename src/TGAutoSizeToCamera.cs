using UnityEngine;

public class TGAutoSizeToCamera : MonoBehaviour {

    public Camera cam;
	// Use this for initialization
	void Start () {
        // The position is restored after the bounds are set, so only the layout size follows the
        // camera.
        Vector2 p = transform.position;
        tk2dUILayout l = GetComponent<tk2dUILayout>();
        l.bMin = ROHelper.ViewPortToCanvasPos(0, 1, cam);
        l.bMax = ROHelper.ViewPortToCanvasPos(1, 0, cam);
        transform.position = p;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

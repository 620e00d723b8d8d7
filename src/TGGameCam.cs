/*
 * Moves the camera toward a target each frame with SmoothDamp while keeping its own z. It can keep
 * the offset it starts with and can clamp y to a floor. It also holds audio clips that other code
 * plays through it.
 */
using UnityEngine;

public class TGGameCam : MonoBehaviour
{
    public Transform target;

    public bool followWithOffset = false;
    private Vector3 offset = new Vector3(0f, 0f, 0f);

    public AudioClip feverClip;
    public AudioClip hitClip;
    public AudioClip jumpClip;
    public AudioClip tombClip;
    public AudioClip failClip;
    public AudioClip animalJumpClip;
    public AudioClip coinClip;
    public AudioClip buyDoneClip;
    public AudioClip appearClip;


    /// <summary>
    /// SmoothDamp's running velocity, updated by ref each frame; its starting value affects only
    /// the first frames.
    /// </summary>
    public Vector3 velocity = new Vector3(2f, 2f, 2f);
    public float damp = 1f;

    public float lowestFollowPointY = -999f;

    public bool hasLowestPoint = true;


    // Use this for initialization
    void Start () {
        if (followWithOffset) {
            offset = this.transform.position - target.position;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		Vector3 toPos =  target.transform.position + offset;
        if (hasLowestPoint) {
            // For example, a target y of -5 with a floor of -3 gives a goal y of -3.
            toPos.y = Mathf.Max(toPos.y, lowestFollowPointY);
        }
        toPos.z = this.transform.position.z;
        this.transform.position = Vector3.SmoothDamp(this.transform.position, toPos, ref velocity, damp);
    }

    public void PlayClip(AudioClip clip)
    {
        ROHelper.PlayClipAtPoint(clip, this.transform.position, 1f);
    }
}

/*
 * Stores a 3D iso grid position. Each time Position is set, it projects that position to a 2D
 * world position: x = px − py and y = (px + py) / 2 + pz.
 */
using UnityEngine;

public class TGSimpleTileObject : MonoBehaviour {

    [SerializeField]
    private Vector3 position;



    public Vector3 Position { 
        get {
            return position;
        } 
        set {
            position = value;
            // Only the setter reprojects, so editing the serialized field directly does not move
            // the transform.
            updateIsoProjection();
        }
    }


    void Start()
    {
    }
	// Update is called once per frame
	void Update () {
    }


    protected void updateIsoProjection()
    {
        transform.position = isoProjection(Position);
    }

    Vector2 isoProjection(Vector3 pt)
    {
        Vector2 v = new Vector2(0, 0);
        v.x = pt.x - pt.y;
        v.y = (pt.x + pt.y) / 2;
        // For example, the point (2,1,0) projects to (1,1.5), and a z of 1 would raise it to
        // (1,2.5).
        v.y += pt.z;

        return v;
    }
}

// Stand-in for the IsoObject component of the isometric toolkit the game used: an object placed
// on the iso grid (cell x, y and height z) and sorted by depth. Written here from the game's
// calls, not the maker's code.
using UnityEngine;

public class IsoObject : MonoBehaviour
{
    // While true, setting Position also recomputes Depth.
    public bool autoDepth = true;

    [SerializeField] Vector3 position;
    [SerializeField] int depth;

    /// <summary>
    /// Iso cell x, y and height z. Setting it places the transform by isoProjection while this
    /// component is enabled; a disabled IsoObject leaves the transform to others (tweens).
    /// </summary>
    public Vector3 Position
    {
        get { return position; }
        set
        {
            position = value;
            // Nearer the viewer means a smaller x + y, so a higher depth; height adds a little.
            if (autoDepth) depth = Mathf.RoundToInt(-(value.x + value.y) * 10f + value.z);
            if (enabled) transform.position = isoProjection(value);
        }
    }

    /// <summary>Sorting depth: higher is drawn in front.</summary>
    public int Depth
    {
        get { return depth; }
        set { depth = value; }
    }

    /// <summary>Iso cell to world: ((x - y) * 0.93, (x + y) * 0.59 + z, 0).</summary>
    public Vector3 isoProjection(Vector3 p)
    {
        return new Vector3((p.x - p.y) * 0.93f, (p.x + p.y) * 0.59f + p.z, 0f);
    }
}

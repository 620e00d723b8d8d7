// Stand-in for the 2D Toolkit layout component: only the layout's bounds corners, which
// TGAutoSizeToCamera fits to the camera. Written here from the game's calls, not the maker's code.
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
    public Vector3 bMin, bMax;
}

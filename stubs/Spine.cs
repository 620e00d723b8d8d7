// Stand-in for the Spine runtime's skeleton animation component (the animated home-screen logo):
// only the skeleton's alpha, which the game fades. Written here from the game's calls, not the
// maker's code.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        // Alpha of the whole skeleton, 0..1.
        public float a = 1;
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.Skeleton skeleton = new Spine.Skeleton();
}

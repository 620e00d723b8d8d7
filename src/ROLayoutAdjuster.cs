using UnityEngine;

/// <summary>
/// Marks a menu that ROWindowsHelper scales to the screen ratio when showing it.
/// </summary>
public class ROLayoutAdjuster : MonoBehaviour
{
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for cameras, layout, UI alpha, sound and components.
/// </summary>
public static class ROHelper
{
    // The UI's design size, 1242 by 2280.
    const float designWidth = 1242f;
    const float designHeight = 2280f;

    /// <summary>
    /// The world point of viewport point (x, y) of cam.
    /// </summary>
    public static Vector3 ViewPortToCanvasPos(float x, float y, Camera cam)
    {
        return cam.ViewportToWorldPoint(new Vector3(x, y, 0));
    }

    /// <summary>
    /// Shrinks t on screens narrower than the design ratio; never scales above 1.
    /// </summary>
    public static void ScaleByScreenRatio(Transform t)
    {
        float screenRatio = (float)Screen.width / Screen.height;
        float scale = Mathf.Min(screenRatio / (designWidth / designHeight), 1f);
        t.localScale = new Vector3(scale, scale, 1f);
    }

    public static void SetGraphicAlpha(Graphic g, float alpha)
    {
        Color c = g.color;
        c.a = alpha;
        g.color = c;
    }

    /// <summary>
    /// Serves both ROHelper.PlayClipAtPoint(clip, pos, volume) and clip.PlayClipAtPoint(pos, volume).
    /// </summary>
    public static void PlayClipAtPoint(this AudioClip clip, Vector3 pos, float volume)
    {
        AudioSource.PlayClipAtPoint(clip, pos, volume);
    }

    /// <summary>
    /// The world-space area that cam (Camera.main when null) sees.
    /// </summary>
    public static Bounds ViewPortInCamWorldBounds(Camera cam = null)
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Bounds bounds = new Bounds();
        bounds.SetMinMax(min, max);
        return bounds;
    }

    public static bool FloatsNearValue(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        T result = c.GetComponent<T>();
        if (result == null)
        {
            result = c.gameObject.AddComponent<T>();
        }
        return result;
    }
}

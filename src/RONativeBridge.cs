using UnityEngine;

/// <summary>
/// Passes calls to the phone's native side (the screen recorder) and returns its answer.
/// </summary>
public class RONativeBridge : PersistentSingleton<RONativeBridge>
{
    public string CallFromUnity(string method, string param)
    {
        return NativeScreenRecorder.CallFromUnity(method, param);
    }
}

// Stand-in for the phone's native (iOS) screen recorder that the game's RONativeBridge calls:
// no screen is recorded; the recording state is kept in memory and the calls are answered from
// it. Written here from the game's calls, not the maker's code.
using UnityEngine;

public static class NativeScreenRecorder
{
    static bool recording;
    static bool hasFile;

    // Test hook: pretend to be a system older than iOS 9 (no recorder).
    public static bool SystemBelowIOS9;

    public static bool IsRecording { get { return recording; } }
    public static bool HasRecordingFile { get { return hasFile; } }

    /// <summary>
    /// "systemVersionBelowIOS9" -> "yes"/"no"; "StartRecording" starts a new recording (the old
    /// file is dropped); "EndRecording" ends it and keeps the file; "CheckHasRecordingFile" ->
    /// "yes"/"no"; "PlayRecording" replays the file -> "OK", or "ERROR" without one.
    /// </summary>
    public static string CallFromUnity(string method, string param)
    {
        switch (method)
        {
            case "systemVersionBelowIOS9":
                return SystemBelowIOS9 ? "yes" : "no";
            case "StartRecording":
                recording = true;
                hasFile = false;
                Debug.Log("[recorder] recording started");
                return "OK";
            case "EndRecording":
                if (!recording) return "ERROR";
                recording = false;
                hasFile = true;
                Debug.Log("[recorder] recording ended");
                return "OK";
            case "CheckHasRecordingFile":
                return hasFile ? "yes" : "no";
            case "PlayRecording":
                if (!hasFile)
                {
                    Debug.Log("[recorder] no recording to replay");
                    return "ERROR";
                }
                Debug.Log("[recorder] replaying the recording");
                return "OK";
            default:
                Debug.Log("[recorder] unknown call " + method);
                return "ERROR";
        }
    }

    public static void Reset()
    {
        recording = false;
        hasFile = false;
        SystemBelowIOS9 = false;
    }
}

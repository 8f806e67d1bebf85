// Stand-in for the Everyplay video-recording plugin: not supported on this device, so recording and sharing calls
// do nothing and no recording event is raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;

    public static bool IsSupported() { return false; }
    public static bool IsRecordingSupported() { return false; }
    public static bool IsRecording() { return false; }
    public static bool IsPaused() { return false; }
    public static void StartRecording() { }
    public static void StopRecording() { }
    public static void PauseRecording() { }
    public static void ResumeRecording() { }
    public static void Show() { Debug.Log("Everyplay.Show: not supported"); }
    public static void ShowWithPath(string path) { Debug.Log("Everyplay.ShowWithPath " + path + ": not supported"); }
    public static void PlayLastRecording() { }
    public static void SetMetadata(Dictionary<string, object> metadata) { }
    public static void ShowSharingModal() { Debug.Log("Everyplay.ShowSharingModal: not supported"); }
}

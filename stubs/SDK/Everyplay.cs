// Stand-in for the Everyplay video-recording plugin: the device supports recording, but nothing is recorded; the
// recorder only keeps whether it is recording or paused and reports start and stop.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    /// <summary>
    /// Never raised in this stub; the plugin raises it when recording readiness changes.
    /// </summary>
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;

    static bool recording, paused;

    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return paused; }
    public static void StartRecording() { recording = true; paused = false; if (RecordingStarted != null) RecordingStarted(); }
    public static void StopRecording() { recording = paused = false; if (RecordingStopped != null) RecordingStopped(); }
    public static void PauseRecording() { paused = recording; }
    public static void ResumeRecording() { paused = false; }
    /// <summary>
    /// Only logs; the plugin opens its own video browser.
    /// </summary>
    public static void Show() { Debug.Log("Everyplay.Show: no videos"); }
    public static void ShowWithPath(string path) { Debug.Log("Everyplay.ShowWithPath " + path + ": no videos"); }
    public static void PlayLastRecording() { Debug.Log("Everyplay.PlayLastRecording: nothing recorded"); }
    public static void SetMetadata(Dictionary<string, object> metadata) { Debug.Log("Everyplay.SetMetadata " + MiniJSON.Json.Serialize(metadata)); }
    public static void ShowSharingModal() { Debug.Log("Everyplay.ShowSharingModal: nothing recorded"); }
}

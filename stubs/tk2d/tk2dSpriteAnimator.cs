// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation, tk2dSpriteAnimationClip): a clip
// plays for frames / fps seconds of game time (1 s when the clip is unknown), then AnimationCompleted is raised
// unless the clip loops.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name = "";
    public float fps = 30f;
    public int frameCount = 30;
    public WrapMode wrapMode = WrapMode.Once;

    internal float Duration { get { return fps > 0f && frameCount > 0 ? frameCount / fps : 1f; } }
    internal bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.LoopSection || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.RandomLoop; } }
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (var c in clips) if (c != null && c.name == name) return c;
        return null;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public int DefaultClipId;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip current;
    float elapsed;
    bool playing;

    public void Play()
    {
        var clips = Library != null ? Library.clips : null;
        Play(clips != null && DefaultClipId >= 0 && DefaultClipId < clips.Length ? clips[DefaultClipId] : null, "");
    }

    public void Play(string name)
    {
        Play(Library != null ? Library.GetClipByName(name) : null, name);
    }

    void Play(tk2dSpriteAnimationClip clip, string name)
    {
        current = clip ?? new tk2dSpriteAnimationClip { name = name };
        elapsed = 0f;
        playing = true;
    }

    void Update()
    {
        if (!playing) return;
        elapsed += Time.deltaTime;
        if (current.Loops || elapsed < current.Duration) return;
        playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, current);
    }
}

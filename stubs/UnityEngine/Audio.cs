// Stand-in for Unity's audio (UnityEngine.AudioSource, AudioClip): no sound is output. A playing source keeps its
// position on the unscaled clock, scaled by pitch, and stops at the clip's end unless it loops.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        bool playing, timeSet;
        float offset, startAt;

        static float Now { get { return Time.unscaledTime; } }

        float Raw { get { return offset + (Now - startAt) * Math.Abs(pitch); } }

        public bool isPlaying { get { return playing && clip != null && (loop || Raw < clip.length); } }

        public float time
        {
            get
            {
                if (!playing || clip == null) return offset;
                float t = Raw;
                if (loop && clip.length > 0f) return t % clip.length;
                return t < clip.length ? t : 0f;
            }
            set { offset = value; startAt = Now; timeSet = true; }
        }

        public void Play()
        {
            if (!timeSet) offset = 0f;
            timeSet = false;
            startAt = Now;
            playing = true;
        }

        public void Stop() { playing = false; offset = 0f; timeSet = false; }
    }
}

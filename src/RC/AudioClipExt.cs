using System;
using UnityEngine;

namespace RC
{
    // One entry of AudioManager's clip tables: a clip with its id, volume and pitch.
    [Serializable]
    public class AudioClipExt
    {
        public AudioManager.ClipNameID ClipName;
        public AudioClip Clip;
        public float Volume = 1f;
        public float Pitch = 1f;
    }
}

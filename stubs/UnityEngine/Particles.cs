// Stand-in for Unity's ParticleSystem (UnityEngine): play state and values only; no particles are simulated.
// A non-looping system stops playing once its duration has passed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSpeed = 5f;
        public float duration = 5f;
        public bool loop = true;
        public int emittedCount;

        bool playing, paused;
        float startTime;

        public bool isPlaying { get { return playing && !paused && (loop || Time.time - startTime < duration); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!playing) startTime = Time.time;
            playing = true; paused = false;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
        }

        public void Pause(bool withChildren)
        {
            if (playing) paused = true;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Pause(false);
        }

        public void Stop() { playing = false; paused = false; }

        public void Emit(int count) { emittedCount += count; }
    }
}

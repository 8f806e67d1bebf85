/*
 * Tests that the audio manager obeys the sound options and scales hit effects by impact strength.
 * The music source is read from the manager's private field by reflection. Effect sources are
 * found by scanning every engine object for a playing source with the clip's name. Setting an
 * option is expected to change mute on sources that are already playing, with no other call
 * between.
 */
using System.Linq;
using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class AudioTests : ServiceTest {
        AudioSource Playing(string clip) {
            // Returns the first playing source whose clip has this name, or null when none is
            // playing, which is why a silent hit shows up as null.
            return EngineHost.AllObjects.SelectMany(g => g.GetComponents<AudioSource>()).FirstOrDefault(s => s.isPlaying && s.clip.name == clip);
        }

        [Fact]
        public void MusicAndEffectsFollowTheOptions() {
            CoreDataOptions.soundMusicActive = true;
            CoreDataOptions.soundEffectActive = true;
            StartGame(13);
            var music = (AudioSource)Get(AudioManager.Instance, "ostAudioSource");
            Assert.True(music.isPlaying);
            Assert.False(music.mute);
            CoreDataOptions.soundMusicActive = false;
            Assert.True(music.mute);
            CoreDataOptions.soundMusicActive = true;
            Assert.False(music.mute);
            // effects: heard with the option on, silenced when it goes off, and started silent while off
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
            var click = Playing("Click_base");
            Assert.False(click.mute);
            CoreDataOptions.soundEffectActive = false;
            Assert.True(click.mute);
            AudioManager.PlayFx(AudioManager.ClipNameID.Loot_coins);
            Assert.True(Playing("Loot_coins").mute);
            // Turns effects back on, so the test ends with both options on as it set them at the
            // start.
            CoreDataOptions.soundEffectActive = true;
        }

        [Fact]
        public void HitsBelowTheThresholdAreSilentAndHarderOnesLouderWithTheTableKept() {
            StartGame(1);
            var table = ((System.Collections.Generic.List<AudioClipExt>)Get(AudioManager.Instance, "FXClips")).First(c => c.ClipName == AudioManager.ClipNameID.Part_crash);
            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash, 5);
            // A strength of 5 is below the threshold, so no Part_crash source may be playing.
            Assert.Null(Playing("Part_crash"));
            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash, 12);
            float soft = Playing("Part_crash").volume;
            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash, 19);
            // The softer hit at 12 may still be playing, so several Part_crash sources can match;
            // taking the highest volume picks the hit at 19.
            float hard = EngineHost.AllObjects.SelectMany(g => g.GetComponents<AudioSource>()).Where(s => s.isPlaying && s.clip.name == "Part_crash").Max(s => s.volume);
            // The soft hit must be at least 0.2 loud and at least 0.1 quieter than the hard one.
            // The hard hit may not exceed the table's volume, and the table must still read 1, so
            // hit scaling leaves the stored clip entry unchanged.
            Assert.InRange(soft, 0.2f, hard - 0.1f);
            Assert.InRange(hard, soft, table.Volume);
            Assert.Equal(1f, table.Volume);
        }
    }
}

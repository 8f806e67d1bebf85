using DG.Tweening;
using RC;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests {
    public class AnimationTests : ServiceTest {
        // a half-second scale from 0 to 100 high, kept after it ends (on an object not yet started)
        static DOEAnimation Move(string name) {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.localScale = new Vector3(1, 0, 1);
            var anim = go.AddComponent<DOEAnimation>();
            anim.animationType = DOTweenAnimationType.Scale;
            anim.endValueV3 = new Vector3(1, 100, 1);
            anim.duration = 0.5f;
            anim.autoKill = false;
            anim.autoPlay = false;
            return anim;
        }

        static float Y(Component c) { return c.transform.localScale.y; }

        [Fact]
        public void SplashOpensAndClosesThroughItsAnimations() {
            StartGame(13);    // the start settles in its scene, where the splash stays
            CoreDataOptions.GameTimeScale = 1;
            var anim = Move("SplashCouponReward");
            var go = anim.gameObject;
            var openClose = go.AddComponent<DOEOpeningClosing>();
            ((UnityEvent)Get(openClose, "OnOpen")).AddPersistentCall(anim, "DOERestart");
            ((UnityEvent)Get(openClose, "OnClose")).AddPersistentCall(anim, "DOEPlayBackwards");
            var splash = go.AddComponent<SplashCouponReward>();
            go.SetActive(true);
            Assert.False(go.activeSelf);
            int ends = 0;
            openClose.OnComplete += () => ends++;
            splash.show_thisIsServiceMethod();
            EngineHost.Run(0.25f);
            Assert.True(go.activeSelf);
            Assert.InRange(Y(go.transform), 1, 99);
            Assert.Equal(0, ends);
            EngineHost.Run(0.3f);
            Assert.Equal(100, Y(go.transform), 3);
            Assert.Equal(1, ends);
            // closing plays it back and hides the splash at the end
            splash.hide_thisIsServiceMethod();
            EngineHost.Run(0.25f);
            Assert.True(go.activeSelf);
            Assert.InRange(Y(go.transform), 1, 99);
            EngineHost.Run(0.3f);
            Assert.False(go.activeSelf);
            Assert.Equal(0, Y(go.transform), 3);
            Assert.Equal(2, ends);
        }

        [Fact]
        public void LoopsRunTheirCountCompleteJumpsToTheEndAndAGroupPauseHolds() {
            var anim = Move("Looping");
            anim.gameObject.SetActive(true);
            // three runs: the first and two repeats
            anim.DOEStarLoop(2);
            EngineHost.Run(0.75f);
            Assert.InRange(Y(anim), 1, 99);
            EngineHost.Run(0.5f);
            Assert.InRange(Y(anim), 1, 99);
            EngineHost.Run(0.5f);
            Assert.Equal(100, Y(anim), 3);
            // an endless loop ends with the run under way
            anim.DOEStarLoop(-1);
            EngineHost.Run(1.25f);
            anim.DOEFinishLoop();
            anim.DOEComplete();
            EngineHost.Run(1f);
            Assert.Equal(100, Y(anim), 3);
            // a group: pausing keeps its animations paused
            var group = new GameObject("Group");
            var child = Move("Child");
            child.transform.SetParent(group.transform);
            child.gameObject.SetActive(true);
            var manager = group.AddComponent<DOEHierarchyManager>();
            manager.DOERestart();
            EngineHost.Run(0.2f);
            manager.DOEPause();
            float y = Y(child);
            EngineHost.Run(0.2f);
            Assert.Equal(y, Y(child), 3);
        }
    }
}

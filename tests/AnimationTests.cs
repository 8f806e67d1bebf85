using DG.Tweening;
using RC;
using UnityEngine;
using Xunit;

namespace Tests {
    public class AnimationTests : MenuTest {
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

        // a page plane opens and closes through the DOEAnimation its prefab wires: opening scales it up from nothing,
        // closing plays that backwards and hides the plane at the end
        [Fact]
        public void PagePlaneOpensAndClosesThroughItsAnimation() {
            StartMenu();
            Do("key Escape", "tap Planets", "wait 0.2");
            var earth = Active<TORDATOR.PlanetsPlane>(p => p.name == "Earth");
            Assert.InRange(earth.transform.localScale.x, 0.01f, 0.99f);
            Do("wait 1");
            Assert.Equal(1, earth.transform.localScale.x, 3);
            Do("key Escape", "wait 0.1");
            float closing = earth.transform.localScale.x;
            Do("wait 0.05");
            Assert.True(earth.gameObject.activeSelf);
            Assert.InRange(earth.transform.localScale.x, 0.01f, closing - 0.01f);   // shrinking back to nothing
            Do("wait 0.3");
            Assert.False(earth.gameObject.activeSelf);
            Assert.Empty(Errors);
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

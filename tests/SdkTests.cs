using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests {
    public class SdkTests : ServiceTest {
        [Fact]
        public void StartUpInitialisesEverySdkWrapperAndItsManager() {
            // these plugins start once per process: forget an earlier test's start
            Set(typeof(RC.SDK.HelpshiftSDK), "installed", false);
            Set(typeof(RC.SDK.GumblerSDK), "created", false);
            Set(typeof(Gumbler), "openMatchEvent", null);
            Set(typeof(RC.SDK.KTPlaySDK), "started", false);
            StartGame(1);
            var wasInit = typeof(BaseSDK).GetProperty("WasInit", BindingFlags.Instance | BindingFlags.NonPublic);
            var wrappers = UnityEngine.Object.FindObjectsOfType<BaseSDK>();
            Assert.Equal(11, wrappers.Length);
            Assert.All(wrappers, w => Assert.True((bool)wasInit.GetValue(w), w.GetType().Name));
            // each wrapper's manager (the iOS store's and receipt check's stay idle on Android)
            var managers = typeof(BaseSDK).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseSDKManager)) && t.Name != "NativeStoreIOS" && t.Name != "MobInAppService");
            foreach (var t in managers) {
                var flag = t.GetProperty("WasInit", BindingFlags.Static | BindingFlags.Public);
                if (flag != null) Assert.True((bool)flag.GetValue(null), t.Name);
            }
        }
    }
}

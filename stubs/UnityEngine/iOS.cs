// Stand-in for Unity's UnityEngine.iOS namespace: imported by the audio code, which calls nothing from it on Android.
namespace UnityEngine.iOS
{
    public static class Device { }
}

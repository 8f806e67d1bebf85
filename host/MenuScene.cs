// The host's scene table: the main menu scene (MenuNew, build index 1).
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static void MenuNew() {
        }
    }
}

// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): Activate only logs; sign-in itself goes through
// UnityEngine.Social's stand-in (the local player).
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate");
            if (Instance == null) Instance = new PlayGamesPlatform();
            return Instance;
        }
    }
}

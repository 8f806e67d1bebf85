using System.Collections.Generic;

namespace RC
{
    public static class ListShuffleExtension
    {
        // A new list with the same items in random order (Fisher-Yates over UnityEngine.Random);
        // AudioManager shuffles its soundtracks with it.
        public static List<T> Shuffle<T>(this List<T> list)
        {
            List<T> result = new List<T>(list);
            for (int i = result.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = result[i];
                result[i] = result[j];
                result[j] = item;
            }
            return result;
        }
    }
}

/*
 * On the iOS player only, logs a start message, calls the private cleaning step and logs an end
 * message; on any other platform the public method does nothing.
 */
using UnityEngine;

public class RCiOSCacheCleaner
{
	private static void startCleaningCache ()
	{
	}

    /// <summary>
    /// Старт метода для чистки кеша.
    /// </summary>
    public static void StartCleaningCache()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("StartCleanCache");

            startCleaningCache();
            Debug.Log("End CleanCache");
        }
    }
}

/*
 * Runs one HTTP request with retries and reports the result through events. StartRequest stores
 * the target and marks the post active; Update starts the coroutine once fewer than
 * WWWManager.COUNT_PARALLEL_SESSION requests are in flight. The coroutine either requeues itself
 * after a failure or fires WWWResponse or WWWResponseWithError, then marks the post completed and
 * deactivates it so WWWManager can reuse it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RC
{
    public class WWWPost : MonoBehaviour
    {
        public enum PostState
        {
            none,
            active,
            inprogress,
            completed
        }

        public delegate void WWWPostDelegate(WWWPost post, WWW www, Dictionary<string, string> specialData);

        [SerializeField]
        public PostState State;

        /// <summary>
        /// Empty delegates let the events be raised without null checks.
        /// </summary>
        public event WWWPostDelegate WWWResponse = delegate(WWWPost post, WWW www, Dictionary<string, string> specialData) { };
        public event WWWPostDelegate WWWResponseWithError = delegate(WWWPost post, WWW www, Dictionary<string, string> specialData) { };

        #region private members

        private readonly int MAX_COUNT_OF_TRY = 3;
        private int countOfTry;

        private string url = string.Empty;
        private byte[] rawData = new byte[0];
        private Dictionary<string, string> specialData = new Dictionary<string, string>();

        #endregion private members

        void Update()
        {
            if (WWWManager.SessionCounter < WWWManager.COUNT_PARALLEL_SESSION && State == PostState.active)
            {
                WWWManager.SessionCounter++;
                State = PostState.inprogress;
                Debug.Log("WWPOST.Update data <" + gameObject.name + "> generation complete, start coroutine; Try: " + countOfTry);
                StartCoroutine(waitForRequest(url, rawData, specialData));
            }
        }

        public void StartRequest(string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            gameObject.name = "www_Post_" + url;
            this.url = url;
            this.rawData = rawData;
            this.specialData = specialData;
            State = PostState.active;
            // Reactivation is needed because a completed post disables its object, and Update only
            // runs on active objects.
            gameObject.SetActive(true);
        }

        private IEnumerator waitForRequest(string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            yield return new WaitForEndOfFrame();

            // A non-empty body is sent as a POST; an empty one makes a plain GET request.
            WWW www = rawData.Length > 0 ? new WWW(url, rawData) : new WWW(url);

            while (!www.isDone)
            {
                yield return www;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("WWWPOST.waitForRequest Request ERROR " + www.error + " " + www.url);
                // Failures go back to active for Update to restart, so a request gets up to four
                // attempts: countOfTry goes 0, 1, 2, 3 and the fourth failure fires the error
                // event.
                if (countOfTry < MAX_COUNT_OF_TRY)
                {
                    countOfTry++;
                    // Releasing the slot before requeueing keeps the retry from holding a session
                    // while it waits.
                    WWWManager.SessionCounter--;
                    State = PostState.active;
                    yield break;
                }

                WWWResponseWithError(this, www, specialData);
                // Resets the other event to an empty delegate before the post returns to the pool.
                WWWResponse = delegate(WWWPost post1, WWW www1, Dictionary<string, string> specialData1) { };
                WWWManager.SessionCounter--;
                countOfTry = 0;
                State = PostState.completed;
                gameObject.SetActive(false);
                yield break;
            }

            Debug.Log("WWWPOST.waitForRequest Request data: " + www.text);
            WWWResponse(this, www, specialData);
            WWWResponseWithError = delegate(WWWPost post1, WWW www1, Dictionary<string, string> specialData1) { };
            WWWManager.SessionCounter--;
            countOfTry = 0;
            State = PostState.completed;
            gameObject.SetActive(false);
        }
    }
}

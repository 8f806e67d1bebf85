/*
 * Hands out WWWPost objects that send HTTP requests, reusing finished ones from a pool of child
 * GameObjects. The singleton is found in the scene or created on first access and kept across
 * scene loads. The dictionary overload packs its fields into a WWWForm body, while the byte
 * overload passes the body straight on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RC
{
    public class WWWManager : MonoBehaviour
    {

        /// <summary>
        /// Cap on concurrent requests, enforced by each WWWPost's Update against SessionCounter.
        /// </summary>
        public static readonly int COUNT_PARALLEL_SESSION = 5;
#region private members
		
		private List<WWWPost> poolOfPostObjects = new List<WWWPost>();

		private static WWWManager instanceCache;
		
		private WWWManager() {}
		
		#endregion
		
#region public members
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static WWWManager Instance {
			get {
				if (instanceCache == null) {
					instanceCache = FindObjectOfType(typeof(WWWManager)) as WWWManager;
					
					if (instanceCache == null) {
						GameObject singleton = new GameObject("DD_WWWManager");
						instanceCache = singleton.AddComponent<WWWManager>();
						
						DontDestroyOnLoad(instanceCache);
					}
				}
				return instanceCache;
			}
		}

        /// <summary>
        /// Shared count of requests in flight; WWWPost increments it when a request starts and
        /// decrements it after each finish or retry.
        /// </summary>
        public static int SessionCounter = 0;

        public WWWPost NewPOSTRequest(string url)
        {
            return NewPOSTRequest(url, new Dictionary<string, string>(), new Dictionary<string, string>());
        }
        public WWWPost NewPOSTRequest(string url, Dictionary<string, string> post, Dictionary<string, string> specialData)
        {
            WWWForm form = new WWWForm();

            string data = string.Empty;

            foreach (KeyValuePair<string,string> keyval in post)
            {
                form.AddField(keyval.Key, keyval.Value);
                data += "Add top post data: key=" + keyval.Key + "; value=" + keyval.Value + ";\n";
            }

            Debug.Log("WWWManager.NewPOSTRequest data: \n" + data);

            byte[] rawData = form.data;

            return NewPOSTRequest(url ,rawData, specialData);
        }

        public WWWPost NewPOSTRequest(string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            Debug.Log("WWWManager.NewPOSTRequest starting: url " + url);
			// The request only becomes active here and starts in a later Update, so callers can
			// still subscribe to the returned post's events after this returns.
			WWWPost result = getVacantPostObj();
			
			result.StartRequest(url, rawData, specialData);
			return result;
		}

        /// <summary>
        /// Gets the vacant post object.
        /// </summary>
        /// <returns>
        /// The vacant post object.
        /// </returns>
        private WWWPost getVacantPostObj()
        {
            foreach (WWWPost post in poolOfPostObjects)
            {
                // Only completed posts are reused; none, active and in-progress ones stay busy.
                if (post.State == WWWPost.PostState.completed) return post;
            }
            //если дошли до этой строки значит вакантных постов нет и надо ввести их в дело.
            GameObject postGo = new GameObject("www_Post");
            WWWPost post2 = postGo.AddComponent<WWWPost>();
            // Parented under the manager's object so pooled posts share its lifetime.
            postGo.transform.parent = this.gameObject.transform;
            poolOfPostObjects.Add(post2);
            return post2;
        }
		#endregion
	}
}

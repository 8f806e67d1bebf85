using System;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Reports when the renderer on this object comes into or leaves a camera's view.
    /// </summary>
    public class VisibleAlerter : MonoBehaviour
    {
        public Action OnObjectVisible = () => { };
        public Action OnObjectInvisible = () => { };

        private void OnBecameVisible()
        {
            OnObjectVisible();
        }

        private void OnBecameInvisible()
        {
            OnObjectInvisible();
        }
    }
}

/*
 * Keeps a growing list of copies of one MonoBehaviour prefab and treats the first Count entries as
 * in use: those are active, the rest are inactive and kept for reuse. Raising Count or calling
 * GetNew reuses inactive objects before cloning new ones, while lowering Count only deactivates.
 * OnCountChanged fires after each change. With UsePrefabAsObject the prefab instance itself
 * becomes the first element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TORDATOR
{
    public class Pool<T>: IEnumerable<T> where T: MonoBehaviour
    {
        /// <summary>
        /// Empty by default so it can be invoked without a null check; ScrollManager hooks it to
        /// resize its content.
        /// </summary>
        public Action<Pool<T>> OnCountChanged = (a) => { return; };
        private T pref;
        public readonly bool UsePrefabAsObject = true;
        private List<T> pool = new List<T>();
        private int count;

        public Pool(T pref, bool usePrefabAsObject = true) {
            this.pref = pref;
            UsePrefabAsObject = usePrefabAsObject;
        }

        #region Properties
        /// <summary>
        /// Reads any stored object, including inactive ones at or beyond Count.
        /// </summary>
        public T this[int i] { get {
                return pool[i];
            } }
        public T Pref { get { return pref; } }
        /// <summary>
        /// Negative values are ignored. Example: with 3 stored, setting 5 clones two more and
        /// activates all five; setting 2 afterwards deactivates indices 2-4 but keeps all five
        /// objects.
        /// </summary>
        public int Count
        {
            set
            {
                if(pref == null)
                {
                    Debug.LogErrorFormat("(884232) Pool.set_Count() Pool<{0}>.pref : null ", typeof(T).Name);
                }
                if (value < 0)
                    return;
                count = value;
                // The prefab joins as element 0 only when the list is empty and the new count is
                // positive.
                if (UsePrefabAsObject && pool.Count == 0 && value > 0)
                    pool.Add(pref);
                int countI = pool.Count;
                while (count > pool.Count)
                {
                    creatObject();
                    countI++;
                }
                for (int i = 0; i < count; i++)
                {
                    pool[i].gameObject.SetActive(true);
                }
                for (int i = count; i < pool.Count; i++)
                {
                    pool[i].gameObject.SetActive(false);
                }
                OnCountChanged(this);
            } get {
                return count;
            } }
        #endregion

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        /// <summary>
        /// Yields only the first Count objects, the ones in use.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            int index = 0;
            while(index < count)
            {
                yield return pool[index];
                index++;
            }
        }

        public void Update(Action<T, int> updater)
        {
            for (int i = 0; i < count; i++)
            {
                updater(pool[i], i);
            }
        }

        /// <summary>
        /// Touches only in-use objects and leaves Count unchanged, so the next Count assignment
        /// reactivates them.
        /// </summary>
        public void SetActiveAll(bool value)
        {
            for (int i = 0; i < count; i++)
            {
                pool[i].gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Takes the spare object at index Count when one exists; otherwise it grows the list, with
        /// the prefab itself first when allowed. Count then goes up by one and the object is
        /// activated.
        /// </summary>
        public T GetNew()
        {
            T t = null;
            if (pref == null)
            {
                Debug.LogErrorFormat("(532bd5) Pool.GetNew() Pool<{0}>.pref : null ", typeof(T).Name);
            }
            if (count < pool.Count)
            {
                t = pool[count];
            }
            else
            {
                if (UsePrefabAsObject && pool.Count == 0)
                {
                    pool.Add(pref);
                    t = pref;
                }  
                else
                {
                    t = creatObject();
                }
            }
            count++;
            t.gameObject.SetActive(true);
            OnCountChanged(this);
            return t;
        }

        /// <summary>
        /// Clones are placed under the prefab's parent with its local scale, so they line up next
        /// to the prefab.
        /// </summary>
        private T creatObject()
        {
            T copy = GameObject.Instantiate(pref);
            pool.Add(copy);
            copy.transform.parent = pref.transform.parent;
            copy.transform.localScale = pref.transform.localScale;
            return copy;
        }
    }
}

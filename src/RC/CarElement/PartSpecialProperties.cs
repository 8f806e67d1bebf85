/*
 * Base part component whose two virtual hooks, level upgrade and buff scaling, do nothing unless
 * overridden.
 */
using System;
using UnityEngine;

namespace RC.CarElement
{
    [Serializable]
    public abstract class PartSpecialProperties : MonoBehaviour
    {
        public virtual void UpgradeSpecialProperties(int partLevel)
        {
        }

        public virtual void BuffForSpecialProperties(float buffCoeff)
        {
        }
    }
}

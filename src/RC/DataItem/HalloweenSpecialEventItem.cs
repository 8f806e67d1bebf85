/*
 * Subclass of SpecialEventItem that only calls the base constructor.
 */
using UnityEngine;

namespace RC.DataItem
{
    public class HalloweenSpecialEventItem : SpecialEventItem
    {
        public HalloweenSpecialEventItem()
            : base()
        {

        }
    }
}

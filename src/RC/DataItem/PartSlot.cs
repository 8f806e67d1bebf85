using System;
using System.Collections.Generic;

namespace RC.DataItem
{
    /// <summary>
    /// One cell of the 5x10 construction grid: the part type placed with this cell as its origin, its rotation,
    /// its connector sides and the cells the part covers (allChildSlots, filled from the part's PartMatrix).
    /// </summary>
    public class PartSlot
    {
        public Action<PartSlot> WasUpdated = slot => { };
        public List<PartSlot> allChildSlots = new List<PartSlot>();

        private CoreDataShop.PartType partType = CoreDataShop.PartType.None;
        private float rotatePosition;
        private List<CoreData.PartSide> connectors = new List<CoreData.PartSide>();

        public PartSlot(int i, int j)
        {
            PosI = i;
            PosJ = j;
        }

        public int PosI { get; private set; }
        public int PosJ { get; private set; }

        public CoreDataShop.PartType CurrentPartType { get { return partType; } }
        public float GetRotatePosition { get { return rotatePosition; } }

        public void SetType(CoreDataShop.PartType type, List<CoreData.PartSide> sideConnectors, float rotate, bool notify)
        {
            partType = type;
            rotatePosition = rotate;
            connectors = sideConnectors ?? new List<CoreData.PartSide>();
            if (type == CoreDataShop.PartType.None || type == CoreDataShop.PartType.Locked)
                allChildSlots.Clear();
            if (notify)
                WasUpdated(this);
        }
    }
}

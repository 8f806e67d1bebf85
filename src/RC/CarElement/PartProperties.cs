using System;
using UnityEngine;

namespace RC.CarElement
{
    /// <summary>
    /// A part prefab's build data: strength (Health against hits, BreakForce for its joints), the sides it connects
    /// on, and its physics and stat components.
    /// </summary>
    [Serializable]
    public class PartProperties
    {
        public enum PartConnectorSide { Left, Right, Top, Bottom }

        [Serializable]
        public class PartConnectors
        {
            public bool Left;
            public bool Right;
            public bool Top;
            public bool Bottom;
        }

        public float Health;
        public float BreakForce;
        public PartConnectors Connectors = new PartConnectors();
        public PartSpecialPhysics SpecialPhysics;
        public PartSpecialProperties SpecialProperties;

        /// <summary>
        /// Places the part under parent at position, turns it by rotation degrees (counter-clockwise), turns its
        /// connector sides by the same whole quarter turns and applies the part level of the current game mode.
        /// </summary>
        public void SetProperty(Vector3 position, float rotation, Transform parent, CoreDataShop.PartType type)
        {
            Transform partTransform = SpecialPhysics.transform;
            partTransform.parent = parent;
            partTransform.position = position;
            partTransform.rotation = Quaternion.Euler(0f, 0f, rotation);

            int quarterTurns = (int)(rotation / 90.0f);
            for (int i = 0; i < quarterTurns; i++)
            {
                bool right = Connectors.Right;
                Connectors.Right = Connectors.Bottom;
                Connectors.Bottom = Connectors.Left;
                Connectors.Left = Connectors.Top;
                Connectors.Top = right;
            }

            if (SpecialProperties != null)
                SpecialProperties.UpgradeSpecialProperties(CoreData.gameMode.GetPartLevel(type));
        }
    }
}

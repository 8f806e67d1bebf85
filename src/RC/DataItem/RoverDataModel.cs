using System;
using System.Collections.Generic;
using UnityEngine;
using RC.CarElement;

namespace RC.DataItem
{
    /// <summary>
    /// The rover being built: the 5x10 PartSlot grid (row 0 at the bottom) and the cabin, which takes the cells
    /// (I, J) and (I, J+1). The game mode fills the grid (InitConstructionZone) and saves every change
    /// (SaveConstructionZone).
    /// </summary>
    public class RoverDataModel : MonoBehaviour
    {
        public const int HEIGHT = CoreData.CarConstructor.CoustructionZoneHeight;
        public const int WIDTH = CoreData.CarConstructor.CoustructionZoneWidth;
        private const int DEFAULT_CABIN_I = 1;
        private const int DEFAULT_CABIN_J = 4;

        public Action<PartSlot> SlotWasUpdated = slot => { };

        private readonly PartSlot[,] constructionZone = new PartSlot[HEIGHT, WIDTH];
        private int cabinI = DEFAULT_CABIN_I;
        private int cabinJ = DEFAULT_CABIN_J;
        private PartSlot cabinSlot;

        private bool initialized;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Fills the grid once, through the game mode; the build area calls it too, whichever starts first.
        /// </summary>
        public void Init()
        {
            if (initialized)
                return;
            initialized = true;
            CoreData.gameMode.InitConstructionZone(constructionZone, slotWasUpdated);

            // Modes that fill only the preset's cells leave the others empty.
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    if (constructionZone[i, j] == null)
                    {
                        constructionZone[i, j] = new PartSlot(i, j);
                        constructionZone[i, j].WasUpdated += slotWasUpdated;
                    }
        }

        private void OnEnable()
        {
            GameController.ClearConstructorZone += clearZone;
        }

        private void OnDisable()
        {
            GameController.ClearConstructorZone -= clearZone;
        }

        public void SetCabinPosition()
        {
            SetCabinPosition(DEFAULT_CABIN_I, DEFAULT_CABIN_J);
        }

        public void SetCabinPosition(int i, int j)
        {
            cabinI = i;
            cabinJ = j;
            cabinSlot = null;
        }

        /// <summary>
        /// x is the row, y the column of the cabin's left cell.
        /// </summary>
        public Vector2 GetCabinPosition()
        {
            return new Vector2(cabinI, cabinJ);
        }

        public PartSlot GetCabinSlot()
        {
            if (cabinSlot == null)
            {
                cabinSlot = new PartSlot(cabinI, cabinJ);
                cabinSlot.SetType(CoreDataShop.PartType.cabin, GetPartSideConnectors(CoreDataShop.PartType.cabin), 0, false);
            }
            return cabinSlot;
        }

        public PartSlot GetPartSlot(int i, int j)
        {
            return constructionZone[i, j];
        }

        public bool IsCabinCell(int i, int j)
        {
            return i == cabinI && (j == cabinJ || j == cabinJ + 1);
        }

        /// <summary>
        /// The sides the part's prefab connects on, before rotation.
        /// </summary>
        public List<CoreData.PartSide> GetPartSideConnectors(CoreDataShop.PartType type)
        {
            List<CoreData.PartSide> sides = new List<CoreData.PartSide>();
            Part part = GameController.Instance.partManager.GetPartPref(type);
            if (part == null)
                return sides;
            PartProperties.PartConnectors connectors = part.Properties.Connectors;
            if (connectors.Left) sides.Add(CoreData.PartSide.left);
            if (connectors.Right) sides.Add(CoreData.PartSide.right);
            if (connectors.Top) sides.Add(CoreData.PartSide.top);
            if (connectors.Bottom) sides.Add(CoreData.PartSide.bottom);
            return sides;
        }

        /// <summary>
        /// The cells a part of this type would cover with its origin at (i, j), from its PartMatrix turned by
        /// whole quarter turns; null when a cell falls outside the grid.
        /// </summary>
        public List<PartSlot> GetCoveredSlots(int i, int j, CoreDataShop.PartType type, float rotation)
        {
            List<PartSlot> slots = new List<PartSlot>();
            Part part = GameController.Instance.partManager.GetPartPref(type);
            if (part == null || part.PartMatrix.Count == 0)
            {
                slots.Add(constructionZone[i, j]);
                return slots;
            }
            foreach (Part.PartMatrixCell cell in part.PartMatrix)
            {
                Part.PartMatrixCell rotated = cell.GetCellByRotation(rotation, cell);
                int ci = i + rotated.Yoffset, cj = j + rotated.Xoffset;
                if (ci < 0 || ci >= HEIGHT || cj < 0 || cj >= WIDTH)
                    return null;
                slots.Add(constructionZone[ci, cj]);
            }
            return slots;
        }

        /// <summary>
        /// The slot whose part covers (i, j), or null when the cell is free.
        /// </summary>
        public PartSlot GetOwnerSlot(int i, int j)
        {
            PartSlot target = constructionZone[i, j];
            if (isPart(target.CurrentPartType))
                return target;
            foreach (PartSlot slot in constructionZone)
                if (isPart(slot.CurrentPartType) && slot.allChildSlots.Contains(target))
                    return slot;
            return null;
        }

        private static bool isPart(CoreDataShop.PartType type)
        {
            return type != CoreDataShop.PartType.None && type != CoreDataShop.PartType.Locked;
        }

        private void slotWasUpdated(PartSlot slot)
        {
            slot.allChildSlots.Clear();
            if (isPart(slot.CurrentPartType))
            {
                List<PartSlot> covered = GetCoveredSlots(slot.PosI, slot.PosJ, slot.CurrentPartType, slot.GetRotatePosition);
                if (covered != null)
                    slot.allChildSlots.AddRange(covered);
            }
            CoreData.gameMode.SaveConstructionZone(constructionZone, slot);
            SlotWasUpdated(slot);
        }

        private void clearZone()
        {
            if (!initialized)
                return;
            foreach (PartSlot slot in constructionZone)
                if (isPart(slot.CurrentPartType))
                    slot.SetType(CoreDataShop.PartType.None, null, 0, true);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using RC.CarElement;

namespace RC
{
    /// <summary>
    /// The built rover: its parts by grid cell, the count of active (connected, unbroken) parts by type, the
    /// buffs, what breaks off when a part or joint breaks, and the snapshot a taken checkpoint keeps.
    /// </summary>
    public class RoverImpact : MonoBehaviour
    {
        private const int HEIGHT = CoreData.CarConstructor.CoustructionZoneHeight;
        private const int WIDTH = CoreData.CarConstructor.CoustructionZoneWidth;

        public Part[,] carPartsArray = new Part[HEIGHT, WIDTH];

        public static Dictionary<CoreDataShop.PartType, int> countOfActivePart = new Dictionary<CoreDataShop.PartType, int>();
        public static Dictionary<CoreDataShop.PartType, int> checkPointSavedcountOfActivePart = new Dictionary<CoreDataShop.PartType, int>();
        public static bool[,] CheckPointsSavedcarPartsArray = new bool[HEIGHT, WIDTH];

        private static readonly List<Part> allRoverParts = new List<Part>();
        public static IEnumerable<Part> AllRoverParts { get { return allRoverParts; } }

        private void OnEnable()
        {
            Connector.PartWasBroken += partWasBroken;
            Connector.JointWasBroken += jointWasBroken;
            CheckPoint.OnCheckpointCompleted += checkpointCompleted;
        }

        private void OnDisable()
        {
            Connector.PartWasBroken -= partWasBroken;
            Connector.JointWasBroken -= jointWasBroken;
            CheckPoint.OnCheckpointCompleted -= checkpointCompleted;
        }

        /// <summary>
        /// Forgets the registered parts and counts; carPartsArray keeps the old parts so a checkpoint rebuild can
        /// destroy them.
        /// </summary>
        public static void ClearRoverParts()
        {
            allRoverParts.Clear();
            countOfActivePart = new Dictionary<CoreDataShop.PartType, int>();
        }

        /// <summary>
        /// Registers a part in a cell; a part in two cells (the cabin) is counted once.
        /// </summary>
        public void AddRoverPart(int i, int j, Part part)
        {
            carPartsArray[i, j] = part;
            if (allRoverParts.Contains(part))
                return;
            allRoverParts.Add(part);
            CoreDataShop.PartType type = part.Info.Type;
            countOfActivePart[type] = GetCountOfActivePart(type) + 1;
        }

        public Part GetRoverPart(int i, int j)
        {
            return carPartsArray[i, j];
        }

        public static int GetCountOfActivePart(CoreDataShop.PartType type)
        {
            int count;
            return countOfActivePart.TryGetValue(type, out count) ? count : 0;
        }

        public static void DeleteActivePart(CoreDataShop.PartType type)
        {
            int count = GetCountOfActivePart(type);
            if (count > 0)
                countOfActivePart[type] = count - 1;
        }

        /// <summary>
        /// An active buff part raises by its BuffEffect percent the stats of every rover part whose category it
        /// names.
        /// </summary>
        public static void Boost(PartSPrBuff buff)
        {
            Part buffPart = buff.GetComponent<Part>();
            if (buffPart != null && !buffPart.Properties.SpecialPhysics.PartIsEnable)
                return;

            foreach (Part part in allRoverParts)
            {
                if (part != null && part.Properties.SpecialProperties != null
                    && buff.Properties.PartCategories.Contains(part.Info.Category))
                {
                    part.Properties.SpecialProperties.BuffForSpecialProperties(buff.Properties.BuffEffect);
                }
            }
        }

        private void partWasBroken(Part part)
        {
            CoreData.CurrentLevel.anyPartWasBroken = true;
            CoreData.CurrentLevel.totalPartsWereBrake++;
            DeleteActivePart(part.Info.Type);
            turnOffDetachedParts();
        }

        private void jointWasBroken(Part part)
        {
            CoreData.CurrentLevel.anyPartWasBroken = true;
            turnOffDetachedParts();
        }

        /// <summary>
        /// Walks from the cabin over live joints between neighbouring cells; every enabled part not reached is
        /// turned off and leaves the active counts.
        /// </summary>
        private void turnOffDetachedParts()
        {
            bool[,] reached = new bool[HEIGHT, WIDTH];
            Queue<int> cells = new Queue<int>();
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    if (isEnabled(carPartsArray[i, j]) && carPartsArray[i, j].Info.IsCabin)
                    {
                        reached[i, j] = true;
                        cells.Enqueue(i * WIDTH + j);
                    }

            int[] di = { 1, -1, 0, 0 };
            int[] dj = { 0, 0, 1, -1 };
            while (cells.Count > 0)
            {
                int cell = cells.Dequeue();
                int ci = cell / WIDTH, cj = cell % WIDTH;
                Part current = carPartsArray[ci, cj];
                for (int k = 0; k < 4; k++)
                {
                    int ni = ci + di[k], nj = cj + dj[k];
                    if (ni < 0 || ni >= HEIGHT || nj < 0 || nj >= WIDTH || reached[ni, nj])
                        continue;
                    Part next = carPartsArray[ni, nj];
                    if (!isEnabled(next))
                        continue;
                    if (next == current || current.Connector.IsNearParts(current, next))
                    {
                        reached[ni, nj] = true;
                        cells.Enqueue(ni * WIDTH + nj);
                    }
                }
            }

            List<Part> detached = new List<Part>();
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    if (!reached[i, j] && isEnabled(carPartsArray[i, j]) && !detached.Contains(carPartsArray[i, j]))
                        detached.Add(carPartsArray[i, j]);

            foreach (Part part in detached)
            {
                part.Properties.SpecialPhysics.PartIsEnable = false;
                DeleteActivePart(part.Info.Type);
            }
        }

        private static bool isEnabled(Part part)
        {
            return part != null && allRoverParts.Contains(part) && part.Properties.SpecialPhysics.PartIsEnable;
        }

        /// <summary>
        /// A taken checkpoint becomes the last one and keeps the run's energy, distance, time points, flags and
        /// which parts are still on the rover, for a restart from it (SplashLevelEnd).
        /// </summary>
        private void checkpointCompleted(CheckPoint checkPoint)
        {
            CheckPoint.LastTakenCheckpoint = checkPoint;

            var level = CoreData.CurrentLevel;
            CheckpointSettings settings = checkPoint.checkpointSettings;
            settings.energy = level.energy;
            settings.energyLimit = level.energyLimit;
            settings.energyRealLimit = level.energyRealLimit;
            settings.mileage = level.mileage;
            settings.totalDistanceTravelled = level.totalDistanceTravelled;
            settings.recordMileage = level.recordMileage;
            settings.progress = level.progress;
            settings.turboIsActivated = level.turboIsActivated;
            settings.anyPartWasBroken = level.anyPartWasBroken;
            settings.alreadyActiveVideo = level.alreadyActiveVideo;
            settings.lastTimePointIndex = level.RealTimePoint.Count;
            settings.cabinRoofIsAlive = RoofJoint.EnableRoofJoint;

            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    CheckPointsSavedcarPartsArray[i, j] = isEnabled(carPartsArray[i, j]);
            checkPointSavedcountOfActivePart = new Dictionary<CoreDataShop.PartType, int>(countOfActivePart);

            CoreData.gameMode.OnGetCheckPoint();
        }
    }
}

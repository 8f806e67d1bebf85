/*
 * Builds the playable rover from the player's build grid, either at race start or when respawning
 * at a checkpoint. For each occupied grid slot it instantiates the matching prefab from
 * partManager, places it at the position the build area gives for that cell, and registers it in
 * roverImpact at the same row and column. The cabin is created first because its cell is the root
 * of a depth-first walk that joins neighbouring parts through their connectors and numbers them by
 * distance from the cabin. On a normal build, parts still at index 0 after the walk have their
 * physics turned off. Building runs from GameController.GameIsRunning and
 * SplashLevelEnd.OnCheckpointStartLoading, subscribed while enabled, and is announced through
 * OnRoverIsBuilding before connecting and OnRoverIsBuilded after.
 */
using RC.CarElement;
using RC.DataItem;
using RC.UI;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Rover builder component. It is responsible for the intantiation
    /// of the rover's prefab parts and for connecting the neighbouring parts to each other.
    /// </summary>
    internal sealed class RoverBuilder : MonoBehaviour
    {
        [SerializeField]
        private Transform carContainerTr;
        [SerializeField]
        private RoverImpact roverImpact;
        [SerializeField]
        private PartManager partManager;
        [SerializeField]
        private RoverDataModel roverDataModel;
        [SerializeField]
        private BuildAreaUIView buildAreaUIView;

        [SerializeField]
        public float JointStiffness = 40.0f;
        /// <summary>
        /// Grid of world-space placement points indexed [row, column], 5 by 10 like the
        /// construction zone. It is replaced on each normal build and reused as is on checkpoint
        /// rebuilds, so a normal build must have run first.
        /// </summary>
        private Vector3[,] matrixOfPartPositions = new Vector3[5, 10];

        /// <summary>
        /// Both start as no-op delegates, so the null checks at the call sites only matter if a
        /// subscriber sets them to null.
        /// </summary>
        public static System.Action OnRoverIsBuilded = () => { };
        public static System.Action OnRoverIsBuilding = () => { };

        public static System.Collections.Generic.List<Part> CheckPointSavedRoverParts = new System.Collections.Generic.List<Part>();

        /// <summary>
        /// Grid cell of the cabin's left half, set by buildRoverCabin and read by the connection
        /// walk.
        /// </summary>
        private int cabinPositionI,
                    cabinPositionJ;

        private static RoverBuilder instanceCache;
        public static RoverBuilder Instance
        {
            get
            {
                return instanceCache;
            }
        }

        private int constrZoneHeight;
        private int constrZoneWidth;

        private void Awake()
        {
            // Match the 5 by 10 bounds of matrixOfPartPositions; every grid loop and bounds check
            // uses these.
            constrZoneHeight = 5;
            constrZoneWidth = 10;

            // The first instance to wake stays in Instance; later ones do not replace it.
            if(instanceCache == null)
            {
                instanceCache = this.gameObject.GetComponent<RoverBuilder>();
            }
        }

        private void OnEnable()
        {
            GameController.GameIsRunning += buildCar;
            SplashLevelEnd.OnCheckpointStartLoading += CheckPointLoadParts;
        }

        private void OnDisable()
        {
            GameController.GameIsRunning -= buildCar;
            SplashLevelEnd.OnCheckpointStartLoading -= CheckPointLoadParts;
        }

        private void buildCar()
        {
            startCarBuilder();
        }

        private void buildCarFromCheckpoint()
        {
            startCarBuilderFromCheckPoint();
        }

        public void CheckPointLoadParts(CheckPoint checkPoint)
        {
            buildCarFromCheckpoint();
            // Each respawn at the last taken checkpoint raises its countOfTry, so its next
            // PriceOfCheckpoint is a larger multiple of the step price.
            CheckPoint.LastTakenCheckpoint.countOfTry++;
        }

        /// <summary>
        /// Starts the car intantiation.
        /// </summary>
        private void startCarBuilder()
        {
            // Order matters: the registry is cleared before new parts are added, and positions are
            // fetched before instantiation. The cabin must exist before connecting starts, and
            // unconnected parts can only be found after the walk has numbered the rest.
            RoverImpact.ClearRoverParts();
            matrixOfPartPositions = buildAreaUIView.GetMatrixOfPartPositions();
            ganarateCarComponents();
            if(OnRoverIsBuilding != null) OnRoverIsBuilding.Invoke();
            startConnectingRoverParts();
            turnOffNotConnectedComponent();

            if(OnRoverIsBuilded != null) OnRoverIsBuilded.Invoke();
            // Started by method name, so the string must match the coroutine's name.
            StartCoroutine("tutorialSplashShow");
        }

        /// <summary>
        /// Starts the car intantiation from check point.
        /// </summary>
        private void startCarBuilderFromCheckPoint()
        {
            RoverImpact.ClearRoverParts();
            // Game time is halted while the rover is rebuilt and resumed at the end. Unlike a
            // normal build, parts the walk does not reach stay enabled here, and setting
            // returnToGame lets CheckPoint instances accept contact again.
            CoreDataOptions.GameTimeScale = 0f;
            ganarateCarComponentsFromCheckpoint();
            if (OnRoverIsBuilding != null) OnRoverIsBuilding.Invoke();
            startConnectingRoverParts();
            if (OnRoverIsBuilded != null) OnRoverIsBuilded.Invoke();
            DestroyBrokenPartsOnScene();
            CoreData.gameState = CoreData.GameState.returnToGame;
            CoreDataOptions.GameTimeScale = 1f;
        }

        private System.Collections.IEnumerator tutorialSplashShow()
        {
            // Waits one physics step so the new rover's parts are in place before any tutorial
            // splash opens.
            yield return new WaitForFixedUpdate();

            // Only on the first race.
            if (CoreData.MainData.TotalRaceCount == 1)
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_3);
            }

            // Shown once per device, and only when at least one turbine is active; the PlayerPrefs
            // key is set right after the splash opens.
            if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0 && !PlayerPrefs.HasKey("IsTutorialSplashBoost"))
            {
                yield return new WaitForSeconds(0.1f);
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_4);
                PlayerPrefs.SetInt("IsTutorialSplashBoost", 1);
            }
            yield return null;
        }

        /// <summary>
        /// Ganarates the car components.
        /// </summary>
        private void ganarateCarComponents()
        {
            // The cabin is built first so that cabinPositionI and cabinPositionJ are set before
            // the walk; cabin slots are skipped in the loop below.
            buildRoverCabin();

            for (int i = 0; i < constrZoneHeight; i++) // by x
            {
                for (int j = 0; j < constrZoneWidth; j++) // by y
                {
                    PartSlot partSlot = roverDataModel.GetPartSlot(i, j);
                    if (partSlot != null
                        && partSlot.CurrentPartType != CoreDataShop.PartType.Locked
                        && partSlot.CurrentPartType != CoreDataShop.PartType.None
                        && partSlot.CurrentPartType != CoreDataShop.PartType.cabin)
                    {
                        Part roverPart = instantiatePart(partSlot);
                        if (roverPart != null)
                        {
                            // Id encodes the cell as row*10+column, so cell (2,7) gives 27.
                            // Columns stay below 10, so the Id is unique per cell.
                            roverPart.Id = i * 10 + j;
                            roverImpact.AddRoverPart(i, j, roverPart);
                        }
                        else
                        {
                            Debug.LogWarning("RC RoverBuilder: part " + partSlot.CurrentPartType + " not created");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ganarates the car components from checkpoint.
        /// </summary>
        private void ganarateCarComponentsFromCheckpoint()
        {
            for (int i = 0; i < constrZoneHeight; i++)
            {
                for(int j = 0; j < constrZoneWidth; j++)
                {
                    // Destroys the game objects of the parts still held in roverImpact's grid
                    // before new ones are made.
                    if(roverImpact.carPartsArray[i,j] != null)
                    {
                        Destroy(roverImpact.carPartsArray[i, j].gameObject);
                    }
                }
            }
            CoreDataOptions.GameTimeScale = 0f;

            buildRoverCabin(CheckPoint.LastTakenCheckpoint);

            for (int i = 0; i < constrZoneHeight; i++) // by x
            {
                for (int j = 0; j < constrZoneWidth; j++) // by y
                {
                    PartSlot partSlot = roverDataModel.GetPartSlot(i, j);
                    if (partSlot != null
                        && partSlot.CurrentPartType != CoreDataShop.PartType.Locked
                        && partSlot.CurrentPartType != CoreDataShop.PartType.None
                        && partSlot.CurrentPartType != CoreDataShop.PartType.cabin)
                    {
                        // Only cells flagged in RoverImpact.CheckPointsSavedcarPartsArray are
                        // rebuilt, so parts missing from that saved grid stay absent after
                        // respawn; the cabin is rebuilt regardless.
                        if (RoverImpact.CheckPointsSavedcarPartsArray[i, j])
                        {
                            Part roverPart = instantiatePart(partSlot, CheckPoint.LastTakenCheckpoint);
                            if (roverPart != null)
                            {
                                roverPart.Id = i * 10 + j;
                                roverImpact.AddRoverPart(i, j, roverPart);
                            }
                            else
                            {
                                Debug.LogWarning("RC RoverBuilder: part " + partSlot.CurrentPartType + " not created");
                            }
                        }
                    }
                }
            }

            CoreDataOptions.GameTimeScale = 1f;
        }

        /// <summary>
        /// Destroyes the broken parts on scene.
        /// </summary>
        private void DestroyBrokenPartsOnScene()
        {
            // Active objects tagged BrokenObject are hidden with SetActive(false), not destroyed.
            GameObject[] brokenParts = GameObject.FindGameObjectsWithTag(TagPresets.BrokenObject);

            foreach (var brokenPart in brokenParts)
            {
                if (brokenPart.activeSelf)
                {
                    brokenPart.gameObject.SetActive(false);
                }
            }

            brokenParts = GameObject.FindGameObjectsWithTag(TagPresets.Cabin);
            foreach (var brokenPart in brokenParts)
            {
                // Of the Cabin-tagged objects, only those on layer 13 are hidden.
                if (brokenPart.activeSelf && brokenPart.layer == 13)
                {
                    brokenPart.gameObject.SetActive(false);
                }
            }
        }

        private void buildRoverCabin()
        {
            cabinPositionI = (int)roverDataModel.GetCabinPosition().x;
            cabinPositionJ = (int)roverDataModel.GetCabinPosition().y;
            Part cabin = instantiatePart(roverDataModel.GetCabinSlot());

            if (cabin != null)
            {
                cabin.Id = cabinPositionI*10+cabinPositionJ;
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ, cabin);
                // The cabin spans two columns, so the same Part is registered at (I,J) and
                // (I,J+1); its Id comes from the left cell.
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ+1, cabin);
            }
            else
            {
                Debug.LogWarning("RC RoverBuilder: Cabin not created");
            }
        }

        private void buildRoverCabin(CheckPoint checkPoint)
        {
            cabinPositionI = (int)roverDataModel.GetCabinPosition().x;
            cabinPositionJ = (int)roverDataModel.GetCabinPosition().y;
            Part cabin = instantiatePart(roverDataModel.GetCabinSlot(), checkPoint);

            if (cabin != null)
            {
                cabin.Id = cabinPositionI * 10 + cabinPositionJ;
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ, cabin);
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ + 1, cabin);
            }
            else
            {
                Debug.LogWarning("RC RoverBuilder: Cabin not created");
            }
        }

        /// <summary>
        /// Instantiates the part.
        /// </summary>
        /// <returns>The part.</returns>
        private Part instantiatePart(PartSlot partSlot)
        {
            // get prefab by type
            Part partPref = partManager.GetPartPref(partSlot.CurrentPartType);

            if (partPref == null)
            {
                Debug.LogError("RC RoverBuilder: Part " + partSlot.CurrentPartType + " not found in part prefabs.");
                return null;
            }

            GameObject partGameObj = Instantiate(partPref.gameObject) as GameObject;
			
            // PosI and PosJ index the placement grid directly, so they must lie within its 5 by 10
            // bounds.
            Vector3 partPosition = matrixOfPartPositions[partSlot.PosI, partSlot.PosJ];
            if (partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
            {
                // Because the cabin covers two cells, it is moved by a fixed offset from its left
                // cell's point.
                partPosition += new Vector3(0.64f, 0.65f, 0f);
            }  
				
            Part part = partGameObj.GetComponent<Part>();
            // Sets the position, the slot's rotation, the parent container and the part type on
            // the new part's properties.
            part.Properties.SetProperty(partPosition,
                        partSlot.GetRotatePosition,
                        carContainerTr,
                        part.Info.Type);
            // Every new part starts with special physics on; turnOffNotConnectedComponent may
            // switch it off later.
            part.Properties.SpecialPhysics.PartIsEnable = true;
            return part;
        }

        /// <summary>
        /// Instantiates the part.
        /// </summary>
        /// <returns>The part.</returns>
        private Part instantiatePart(PartSlot partSlot, CheckPoint checkPoint)
        {
            // get prefab by type
            Part partPref = partManager.GetPartPref(partSlot.CurrentPartType);

            if (partPref == null)
            {
                Debug.LogError("RC RoverBuilder: Part " + partSlot.CurrentPartType + " not found in part prefabs.");
                return null;
            }

            GameObject partGameObj = Instantiate(partPref.gameObject) as GameObject;

            // The grid point is shifted by the last taken checkpoint's start position, so the
            // rover is rebuilt around that spot. Example: grid point (1.2, 0.5, 0) and start (300,
            // 4, 0) give (301.2, 4.5, 0).
            Vector3 partPosition = matrixOfPartPositions[partSlot.PosI, partSlot.PosJ] + CheckPoint.LastTakenCheckpoint.RoverStartPosition();
            if (partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
            {
                partPosition += new Vector3(0.64f, 0.65f, 0f);
            }

            Part part = partGameObj.GetComponent<Part>();
            part.Properties.SetProperty(partPosition,
                        partSlot.GetRotatePosition,
                        carContainerTr,
                        part.Info.Type);
            part.Properties.SpecialPhysics.PartIsEnable = true;
            return part;
        }

        private void startConnectingRoverParts()
        {
            // The walk starts at the cabin with index 1; parts never reached keep PartIndex 0.
            connectingRoverParts(cabinPositionI, cabinPositionJ, 1);
        }

        private void connectingRoverParts(int i, int j, int index, bool nearCabin = false)
        {
            Part roverPart = roverImpact.GetRoverPart(i, j);

            // PartIndex 0 marks an unvisited part. A visited part is skipped unless it is reached
            // from the cabin with nearCabin set, in which case its index is overwritten.
            if (roverPart == null || (roverPart.PartIndex != 0 && nearCabin==false))
            {
                return;
            }

            // The index equals the depth from the cabin: the cabin gets 1, parts joined to it 2,
            // their neighbours 3, and so on.
            roverPart.PartIndex = index;
            index++;
			
			if (roverPart.Info.Type == CoreDataShop.PartType.cabin)
            {
                // The cabin checks only the cell left of its left half, the two cells below its
                // halves and the cell right of its right half; nothing above it is joined from
                // here.
                if (cabinPositionJ - 1 >= 0)
                {
                    connectingParts(cabinPositionI, cabinPositionJ - 1, index, PartProperties.PartConnectorSide.Left, ref roverPart);
                }
                if (cabinPositionI - 1 >= 0)
                {
                    connectingParts(cabinPositionI - 1, cabinPositionJ, index, PartProperties.PartConnectorSide.Bottom, ref roverPart);
                    connectingParts(cabinPositionI - 1, cabinPositionJ + 1, index, PartProperties.PartConnectorSide.Bottom, ref roverPart);
                }
                if (cabinPositionJ + 2 < constrZoneWidth)
                {
                    connectingParts(cabinPositionI, cabinPositionJ + 2, index, PartProperties.PartConnectorSide.Right, ref roverPart);
                }
            }
            else
            {
                // Offsets pair with sides by position: row+1 is Top, row-1 Bottom, column+1 Right
                // and column-1 Left; out-of-range cells are skipped.
                int[] neaboringPositionIIndexes_helper = new int[] { 1, -1, 0, 0 }; // helpers for getting position (i,j) of neighbouring parts.
                int[] neaboringPositionJIndexes_helper = new int[] { 0, 0, 1, -1 };
                PartProperties.PartConnectorSide[] neaboringParthelper = new PartProperties.PartConnectorSide[] { PartProperties.PartConnectorSide.Top, PartProperties.PartConnectorSide.Bottom,
                PartProperties.PartConnectorSide.Right, PartProperties.PartConnectorSide.Left }; 

				for (int k = 0; k < neaboringPositionIIndexes_helper.Length; k++)
                {
                    int currentPositionI = i + neaboringPositionIIndexes_helper[k];
                    int currentPositionJ = j + neaboringPositionJIndexes_helper[k];
                    if (currentPositionI < constrZoneHeight && currentPositionI >= 0 && currentPositionJ < constrZoneWidth && currentPositionJ >= 0)
                    {
                        connectingParts(currentPositionI, currentPositionJ, index, neaboringParthelper[k], ref roverPart);
                    }
                }
            }
        }

        private void connectingParts(int i, int j, int index, PartProperties.PartConnectorSide side, ref Part roverPart)
        {
            Part temporaryPart = roverImpact.GetRoverPart(i, j);
            // An empty cell ends this branch of the walk.
            if (temporaryPart == null)
            {
                return;
            }
            // Only parts whose connectors accept each other on this side are joined and walked
            // further, so a part blocked on every side stays at index 0.
            if (roverPart.Connector.CanConnectParts(roverPart, temporaryPart, side))
            {
                roverPart.Connector.ConnectPart(roverPart, temporaryPart);
                if (roverPart.Info.Type == CoreDataShop.PartType.cabin)
                {
                    // Passing true lets a cabin neighbour already numbered from elsewhere be
                    // renumbered 2 and walked again.
                    connectingRoverParts(i, j, index, true);
                }
                else
                {
                    connectingRoverParts(i, j, index);
                }
            }
        }

        /// <summary>
        /// Turns off the not connected component with part index = 0.
        /// </summary>
        private void turnOffNotConnectedComponent()
        {
            for (int i = 0; i < constrZoneHeight; i++)
            {
                for (int j = 0; j < constrZoneWidth; j++)
                {
                    // Any part the walk never reached loses its special physics and is removed
                    // from the active count for its type.
                    if (roverImpact.GetRoverPart(i, j) != null && roverImpact.GetRoverPart(i, j).PartIndex == 0)
                    {
                        roverImpact.GetRoverPart(i, j).Properties.SpecialPhysics.PartIsEnable = false;
                        RoverImpact.DeleteActivePart(roverImpact.GetRoverPart(i, j).Info.Type);
                    }
                }
            }
        }
    }
}

/*
 * Builds the rover builder grid and part row once in Start, then keeps them in step with the data
 * model. Cells and part buttons raise down and click events. A down starts a drag that Update
 * follows until mouse-up, where drop writes the part into the model. A click either turns a placed
 * part or opens the upgrade popup. Slot updates from the model and part-count changes from
 * GamePartData both run refresh, which redraws changed cells, recounts free copies and moves the
 * centre-of-mass marker. Start subscribes to both events and OnDestroy removes them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
    /// <summary>
    /// The rover builder screen: a BtnPartSlot cell for each grid cell (row 0 at the bottom, cellSize apart; the
    /// rover is built at the cells' positions), a BtnPart button for each part the mode offers with the copies
    /// still free, drag and drop of parts from the buttons onto cells, between cells and off the grid (allowed
    /// by GameMode.CanDndDrop), a tap on a placed part turns it a quarter turn, a tap on a part button opens its
    /// upgrade popup, and the centre of mass and the mass bar follow the grid.
    /// </summary>
    public class BuildAreaUIView : MonoBehaviour
    {
        private const int HEIGHT = RoverDataModel.HEIGHT;
        private const int WIDTH = RoverDataModel.WIDTH;

        [SerializeField] private RoverDataModel roverDataModel;
        [SerializeField] private BtnPartSlot btnPartSlotPref;
        [SerializeField] private Transform slotsContainer;
        [SerializeField] private float cellSize = 1.28f;
        [SerializeField] private BtnPart btnPartPref;
        [SerializeField] private Transform partsContainer;
        [SerializeField] private float partsSpacing = 2.2f;
        [SerializeField] private UpgradeMenuSplash upgradeMenuSplash;
        [SerializeField] private PartDnd partDnd;
        [SerializeField] private Transform centerOfMass;

        /// <summary>
        /// Indexed [row i, column j]: i follows the y axis and j the x axis, matching
        /// RoverDataModel's HEIGHT by WIDTH grid.
        /// </summary>
        private readonly BtnPartSlot[,] cells = new BtnPartSlot[HEIGHT, WIDTH];
        private readonly List<BtnPart> partButtons = new List<BtnPart>();
        /// <summary>
        /// Owned count per part type from the game mode. When it is null, no part buttons are made,
        /// freeCopies returns 0 and slotDown ignores presses.
        /// </summary>
        private Dictionary<CoreDataShop.PartType, int> ownedParts;

        /// <summary>
        /// True from beginDrag until drop. While set, slotDown and slotClick do nothing, so a
        /// second drag or a turn cannot start mid-drag.
        /// </summary>
        private bool dragging;

        public static Vector3 GetMousePosition
        {
            get { return Input.mousePosition; }
        }

        private void Start()
        {
            // The model must be initialised before refresh at the end of Start reads its slots.
            roverDataModel.Init();
            partDnd.gameObject.SetActive(false);
            upgradeMenuSplash.DisableMenu();

            // The prefab is kept inactive as a template; each clone is switched on after it is
            // placed and named.
            btnPartSlotPref.gameObject.SetActive(false);
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                {
                    GameObject cellObject = Instantiate(btnPartSlotPref.gameObject) as GameObject;
                    cellObject.transform.parent = slotsContainer;
                    // Row 0 is at the bottom. With cellSize 1.28, cell (2,3) sits at local (3.84,
                    // 2.56).
                    cellObject.transform.localPosition = new Vector3(j * cellSize, i * cellSize, 0f);
                    cellObject.name = "BtnPartSlot_" + i + "_" + j;
                    cellObject.SetActive(true);
                    BtnPartSlot cell = cellObject.GetComponent<BtnPartSlot>();
                    cell.Init(i, j);
                    cell.isClick += slotClick;
                    cell.isDown += slotDown;
                    cells[i, j] = cell;
                }

            btnPartPref.gameObject.SetActive(false);
            ownedParts = CoreData.gameMode.InitPartBtn();
            if (ownedParts != null)
            {
                CoreDataShop.PartType[] excluded = CoreData.CurrentLevel.ExcludeParts;
                // Ordering by the enum value keeps the buttons in a fixed order whatever order the
                // dictionary returns.
                foreach (CoreDataShop.PartType type in ownedParts.Keys.OrderBy(t => (int)t))
                {
                    GameObject buttonObject = Instantiate(btnPartPref.gameObject) as GameObject;
                    buttonObject.transform.parent = partsContainer;
                    // Buttons are laid out left to right by creation order: with spacing 2.2, the
                    // third button sits at x 4.4.
                    buttonObject.transform.localPosition = new Vector3(partButtons.Count * partsSpacing, 0f, 0f);
                    buttonObject.name = "BtnPart_" + type;
                    buttonObject.SetActive(true);
                    BtnPart button = buttonObject.GetComponent<BtnPart>();
                    button.SetType(type, excluded != null && excluded.Contains(type));
                    button.isDown += partDown;
                    button.isClick += partClick;
                    partButtons.Add(button);
                }
            }

            // Subscribed only after the cells and buttons exist, because refresh walks both.
            roverDataModel.SlotWasUpdated += slotWasUpdated;
            RoverPart.GamePartData.UserPartsChanged += userPartsChanged;
            refresh();
        }

        private void OnDestroy()
        {
            roverDataModel.SlotWasUpdated -= slotWasUpdated;
            RoverPart.GamePartData.UserPartsChanged -= userPartsChanged;
        }

        private void Update()
        {
            if (!dragging)
                return;
            Vector3 pointer = pointerWorldPosition();
            // Only x and y follow the pointer; the drag icon keeps its own z so it stays in its
            // draw layer.
            partDnd.transform.position = new Vector3(pointer.x, pointer.y, partDnd.transform.position.z);
            if (Input.GetMouseButtonUp(0))
                drop(pointer);
        }

        private void LateUpdate()
        {
            // Runs in LateUpdate, after every Update of the frame. The popup closes on a release
            // that is neither on the popup nor on a part button.
            if (upgradeMenuSplash.IsActive && Input.GetMouseButtonUp(0) && !upgradeMenuSplash.IsPressed
                && !partButtons.Any(b => b.IsClicked))
                upgradeMenuSplash.DisableMenu();
        }

        /// <summary>
        /// World positions of the grid cells, where the rover's parts are placed.
        /// </summary>
        public Vector3[,] GetMatrixOfPartPositions()
        {
            Vector3[,] positions = new Vector3[HEIGHT, WIDTH];
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    positions[i, j] = cellPosition(i, j);
            return positions;
        }

        /// <summary>
        /// Moves the centre-of-mass marker to the mass-weighted centre of the placed parts and the cabin, and
        /// shows the total mass on the mass bar.
        /// </summary>
        public void UpdateCenterOfMass()
        {
            Vector2 cabin = roverDataModel.GetCabinPosition();
            float cabinMass = CoreDataShop.GetPartMass(CoreDataShop.PartType.cabin);
            float totalMass = cabinMass;
            // The cabin cell (cabin.x as row, cabin.y as column) is weighted at its cell position
            // plus half a cell, while parts below use their cell position as is. Example: origin
            // (0,0), cabin mass 2 at cell (0,0) and a part of mass 1 at cell (0,1) give (2.56,
            // 1.28) / 3, so the marker goes to about (0.85, 0.43).
            Vector3 weighted = cabinMass * (cellPosition((int)cabin.x, (int)cabin.y) + new Vector3(cellSize / 2f, cellSize / 2f, 0f));
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                {
                    PartSlot slot = roverDataModel.GetPartSlot(i, j);
                    if (slot == null || !isPart(slot.CurrentPartType))
                        continue;
                    float mass = CoreDataShop.GetPartMass(slot.CurrentPartType);
                    totalMass += mass;
                    weighted += mass * cellPosition(i, j);
                }

            // Guards the division; if the total is zero the marker stays where it was.
            if (totalMass > 0f)
                centerOfMass.position = new Vector3(weighted.x / totalMass, weighted.y / totalMass, centerOfMass.position.z);

            // Searches the scene on each call; without a manager or indicator the mass bar is left
            // unchanged.
            GameModeManager manager = FindObjectOfType<GameModeManager>();
            if (manager != null && manager.RoverMassIndicator != null)
                manager.RoverMassIndicator.SetValue(totalMass);
        }

        private Vector3 cellPosition(int i, int j)
        {
            Vector3 origin = slotsContainer.position;
            // Uses only the container's world position, not its rotation or scale, and forces z to
            // 0.
            return new Vector3(origin.x + j * cellSize, origin.y + i * cellSize, 0f);
        }

        private static bool isPart(CoreDataShop.PartType type)
        {
            return type != CoreDataShop.PartType.None && type != CoreDataShop.PartType.Locked;
        }

        private static Vector3 pointerWorldPosition()
        {
            // The origin of the camera ray through the pointer is used as the pointer's world x
            // and y.
            return Camera.main.ScreenPointToRay(GetMousePosition).origin;
        }

        private void slotWasUpdated(PartSlot slot)
        {
            refresh();
        }

        private void userPartsChanged(CoreDataShop.PartType type)
        {
            // Owned counts are read again because the player's parts changed, then free copies are
            // recounted.
            ownedParts = CoreData.gameMode.InitPartBtn();
            refresh();
        }

        private void refresh()
        {
            Vector2 cabin = roverDataModel.GetCabinPosition();
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                {
                    PartSlot slot = roverDataModel.GetPartSlot(i, j);
                    BtnPartSlot cell = cells[i, j];
                    // The cabin's anchor cell shows the cabin, its other cells show empty, and
                    // every other cell shows its slot's type.
                    CoreDataShop.PartType type = i == (int)cabin.x && j == (int)cabin.y ? CoreDataShop.PartType.cabin
                        : roverDataModel.IsCabinCell(i, j) ? CoreDataShop.PartType.None : slot.CurrentPartType;
                    // Non-parts use 0, so the comparison below does not redraw empty or locked
                    // cells over a stale rotation.
                    float rotation = isPart(type) ? slot.GetRotatePosition : 0f;
                    // Only changed cells are redrawn (each redraw plays the placing sound).
                    if (cell.CurrentPartType == type && Mathf.Approximately(cell.GetRotatePosition, rotation))
                        continue;
                    if (type == CoreDataShop.PartType.Locked)
                        cell.SetType(type, 0, false);
                    else if (isPart(type))
                        cell.SetType(type, rotation);
                    else
                        cell.ClearType();
                }

            // Each button's count is owned minus placed for its type.
            foreach (BtnPart button in partButtons)
                button.countOfParts = freeCopies(button.CurrentPartType);

            UpdateCenterOfMass();
        }

        private int freeCopies(CoreDataShop.PartType type)
        {
            if (ownedParts == null || !ownedParts.ContainsKey(type))
                return 0;
            int placed = 0;
            // Counts every slot of that type. Example: 3 owned and 2 placed leave 1. The result
            // can fall below zero, which drop treats as none left.
            for (int i = 0; i < HEIGHT; i++)
                for (int j = 0; j < WIDTH; j++)
                    if (roverDataModel.GetPartSlot(i, j).CurrentPartType == type)
                        placed++;
            return ownedParts[type] - placed;
        }

        private void partDown(BtnPart button)
        {
            if (upgradeMenuSplash.IsActive)
                upgradeMenuSplash.DisableMenu();
            // Parts taken from a button always start unrotated.
            beginDrag(button.CurrentPartType, 0f);
        }

        private void partClick(BtnPart button)
        {
            upgradeMenuSplash.InitMenu(button.CurrentPartType, button.elementTransform.position);
        }

        /// <summary>
        /// Dragging a placed part lifts it off the grid; dropped outside the grid it goes back to the buttons.
        /// </summary>
        private void slotDown(BtnPartSlot cell)
        {
            if (dragging || ownedParts == null || roverDataModel.IsCabinCell(cell.PosI, cell.PosJ))
                return;
            PartSlot owner = roverDataModel.GetOwnerSlot(cell.PosI, cell.PosJ);
            if (owner == null)
                return;
            CoreDataShop.PartType type = owner.CurrentPartType;
            float rotation = owner.GetRotatePosition;
            // The part is cleared from the grid before dragging, so its copy counts as free and
            // its cells do not block the drop. If it is dropped off the grid it stays cleared and
            // goes back to the button count.
            owner.SetType(CoreDataShop.PartType.None, null, 0, true);
            beginDrag(type, rotation);
        }

        /// <summary>
        /// A tap on a placed part turns it a quarter turn when it still fits.
        /// </summary>
        private void slotClick(BtnPartSlot cell)
        {
            if (dragging || roverDataModel.IsCabinCell(cell.PosI, cell.PosJ))
                return;
            PartSlot owner = roverDataModel.GetOwnerSlot(cell.PosI, cell.PosJ);
            if (owner == null)
                return;
            // Steps through 0, 90, 180 and 270 degrees; 270 + 90 wraps to 0.
            float rotation = (owner.GetRotatePosition + 90f) % 360f;
            // The turned part is passed as self, so the cells it already holds do not block its
            // own new shape.
            if (fits(owner.PosI, owner.PosJ, owner.CurrentPartType, rotation, owner))
                owner.SetType(owner.CurrentPartType, roverDataModel.GetPartSideConnectors(owner.CurrentPartType), rotation, true);
        }

        private void beginDrag(CoreDataShop.PartType type, float rotation)
        {
            dragging = true;
            partDnd.gameObject.SetActive(true);
            partDnd.SetType(type, rotation);
        }

        private void drop(Vector3 pointer)
        {
            dragging = false;
            partDnd.gameObject.SetActive(false);

            Vector3 local = pointer - slotsContainer.position;
            // Snaps to the nearest cell origin: 1.9 units right of the origin gives 1.48, so j =
            // 1; 2.0 gives 1.56, so j = 2.
            int i = Mathf.RoundToInt(local.y / cellSize);
            int j = Mathf.RoundToInt(local.x / cellSize);
            // A drop outside the grid just ends the drag with nothing placed.
            if (i < 0 || i >= HEIGHT || j < 0 || j >= WIDTH)
                return;
            CoreDataShop.PartType type = partDnd.PartType;
            // A drop needs a free copy, the mode's permission for that cell and a fit. There is no
            // part being turned here, so self is null.
            if (freeCopies(type) <= 0 || !CoreData.gameMode.CanDndDrop(cells[i, j], partDnd)
                || !fits(i, j, type, partDnd.RotatePosition, null))
                return;
            // The part is anchored at slot (i, j) together with the side connectors the model
            // gives for its type.
            roverDataModel.GetPartSlot(i, j).SetType(type, roverDataModel.GetPartSideConnectors(type), partDnd.RotatePosition, true);
        }

        /// <summary>
        /// A part fits when every cell it covers is inside the grid, not locked, not the cabin and free (or held
        /// by the part being turned).
        /// </summary>
        private bool fits(int i, int j, CoreDataShop.PartType type, float rotation, PartSlot self)
        {
            List<PartSlot> covered = roverDataModel.GetCoveredSlots(i, j, type, rotation);
            // No list of covered slots means the part cannot be placed here.
            if (covered == null)
                return false;
            foreach (PartSlot slot in covered)
            {
                if (slot.CurrentPartType == CoreDataShop.PartType.Locked || roverDataModel.IsCabinCell(slot.PosI, slot.PosJ))
                    return false;
                PartSlot owner = roverDataModel.GetOwnerSlot(slot.PosI, slot.PosJ);
                // A cell held by any part other than the one being turned blocks the placement.
                if (owner != null && owner != self)
                    return false;
            }
            return true;
        }
    }
}

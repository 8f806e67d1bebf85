/*
 * A single cell of the rover constructor grid that shows a part icon at a given rotation. It turns
 * tk2dUIItem down and up events into press state. Each LateUpdate then compares the pointer
 * position with the position of the last press or release. It raises isClick for a release that
 * stayed within the slot's on-screen size, or isDown once when a held press moves beyond it.
 * SetType either tweens the icon to a new angle or resets its position, tint and sprite. Start and
 * OnDestroy pair the event subscriptions, and Init records the grid coordinates.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
    public class BtnPartSlot : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite icon;
        [SerializeField]
        public tk2dSprite bgIcon;
        [SerializeField]
        private tk2dUIItem uiItemSlot;

        private const float mouseMoveOffset = 15f;
        private const float timeOfRotateTweenAnimation = 0.1f;

        private bool wasPressed;
        private bool isPressedCache;
        /// <summary>
        /// The setter copies the old value into wasPressed before storing the new one. A
        /// true-to-false transition therefore leaves wasPressed true, and isClicked reads exactly
        /// that.
        /// </summary>
        private bool isPressed
        {
            get
            {
                return isPressedCache;
            }
            set
            {
                wasPressed = isPressedCache;

                isPressedCache = value;

            }
        }

        /// <summary>
        /// Reads true only right after a press was released, when isPressed is false and wasPressed
        /// is true. Assigning false clears both flags. The inner isPressed assignment moves the old
        /// value into wasPressed, and the next line then overwrites it.
        /// </summary>
        private bool isClicked
        {
            get
            {
                return !isPressed && wasPressed;
            }
            set
            {
                isPressed = false;
                wasPressed = value;
            }
        }

        private DG.Tweening.Tweener rotateTweenerCache;
        /// <summary>
        /// Assigning a new tween kills the running one, so a quick second rotation replaces the
        /// first instead of both driving the same transform.
        /// </summary>
        private DG.Tweening.Tweener rotateTweener
        {
            get
            {
                return rotateTweenerCache;
            }
            set
            {
                if (rotateTweenerCache != null)
                    rotateTweenerCache.Kill();
                rotateTweenerCache = value;
            }
        }

        private CoreDataShop.PartType partType;
        private float rotatePosition;

        private Transform elementTransformCache;
        /// <summary>
        /// Both callbacks start as empty lambdas, so they can be invoked without a null check even
        /// when nothing has been attached.
        /// </summary>
        public Action<BtnPartSlot> isDown = (BtnPartSlot btnPartSlot) => { };
        public Action<BtnPartSlot> isClick = (BtnPartSlot btnPartSlot) => { };

        private Vector3 startClickPosition = Vector3.zero;

        public tk2dSprite Icon
        {
            get
            {
                return icon;
            }
        }

        public CoreDataShop.PartType CurrentPartType
        {
            get
            {
                return partType;
            }
        }

        public float GetRotatePosition
        {
            get
            {
                return rotatePosition;
            }
        }

        private Transform iconTransformCache;

        public Transform elementTransform
        {
            get
            {
                if (elementTransformCache == null)
                    elementTransformCache = gameObject.transform;
                return elementTransformCache;
            }
            set
            {
                elementTransformCache = value;
            }
        }

        public Transform iconTransform
        {
            get
            {
                if (iconTransformCache == null)
                    iconTransformCache = icon.gameObject.transform;
                return iconTransformCache;
            }
            set
            {
                iconTransformCache = value;
            }
        }

        /// <summary>
        /// Full width of the background sprite in world units (twice the bounds extent). LateUpdate
        /// converts it to pixels to get the drag threshold.
        /// </summary>
        public float Width
        {
            get
            {
                return 2 * bgIcon.GetBounds().extents.x;
            }
        }

        public float Height
        {
            get
            {
                return 2 * bgIcon.GetBounds().extents.y;
            }
        }

        public float Border
        {
            get
            {
                return 0.07f;
            }
        }

        public int PosI
        {
            get;
            set;
        }

        public int PosJ
        {
            get;
            set;
        }

        public void Init(int posI, int posJ)
        {
            PosI = posI;
            PosJ = posJ;
        }

        /// <summary>
        /// The click sound plays on every call. The new angle is stored before branching. When the
        /// part type is unchanged and the angle differs by at least 1 degree, only a rotation tween
        /// runs. Any other case snaps the icon, including the same type at the same angle. For
        /// example, cabin at 0 set to cabin at 90 tweens, while a different type snaps straight to
        /// its angle.
        /// </summary>
        public void SetType(CoreDataShop.PartType partType, float rotatePosition = 0, bool needSetSprite = true)
        {
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_putpart);
            float prevRotatePosition = this.rotatePosition;
            this.rotatePosition = rotatePosition;

            if (this.partType == partType && Math.Abs(prevRotatePosition - rotatePosition) >= 1)
            {
                rotateSlot(rotatePosition);
            }
            else
            {
                Quaternion newRotateQuaternion = Quaternion.Euler(new Vector3(0, 0, this.rotatePosition));
                iconTransform.rotation = newRotateQuaternion;
                // Resets x and y to the slot centre but keeps z, so the icon's draw depth is
                // preserved. The cabin offset below is then added on top of this.
                iconTransform.localPosition = new Vector3(0, 0, iconTransform.localPosition.z);
                if (partType == CoreDataShop.PartType.cabin)
                {
                    iconTransform.localPosition = iconTransform.localPosition + new Vector3(0.64f, 0.65f, 0);
                }
                if (partType == CoreDataShop.PartType.Locked)
                {
                    bgIcon.color = Color.red;
                }
                else
                {
                    bgIcon.color = Color.white;
                }
                this.partType = partType;
                icon.gameObject.SetActive(needSetSprite);
                if (needSetSprite)
                {
                    // For a cabin, sprite 49 is used outside Normal and Tournament modes. Every
                    // other case passes the PartType value itself as the sprite id, so the enum
                    // order must match the sprite collection.
                    if (partType == CoreDataShop.PartType.cabin && CoreData.gameMode.Id != CoreData.GameModeId.Normal &&
                        CoreData.gameMode.Id != CoreData.GameModeId.Tournament)
                    {
                        icon.SetSprite(49);
                    }
                    else
                        icon.SetSprite((int)this.partType);
                }
            }
        }

        /// <summary>
        /// Hides the icon and resets the tint but leaves rotatePosition and the icon transform as
        /// they were, so the next SetType compares against the old angle.
        /// </summary>
        public void ClearType()
        {
            partType = CoreDataShop.PartType.None;
            bgIcon.color = Color.white;
            icon.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            uiItemSlot.OnDown -= onDownSlot;
            uiItemSlot.OnUp -= onUpSlot;
        }

        void Start()
        {
            uiItemSlot.OnDown += onDownSlot;
            uiItemSlot.OnUp += onUpSlot;
        }

        /// <summary>
        /// The slot size is converted to pixels with half of PixelsPerMeter. For example,
        /// PixelsPerMeter 100 gives 50, so a 1.28-wide slot allows 64 pixels. A pending click fires
        /// only while the pointer is within that distance of the stored start position. Moving past
        /// it while pressed fires isDown once, because clearing isClicked also drops isPressed,
        /// which also keeps the later release from counting as a click.
        /// </summary>
        void LateUpdate()
        {
            float dx = System.Math.Abs(Input.mousePosition.x - startClickPosition.x);
            float dy = System.Math.Abs(Input.mousePosition.y - startClickPosition.y);
            float pixelPerMeter = CameraConfig.PixelsPerMeter / 2;
            float absWidth = pixelPerMeter * Width;
            float absHeight = pixelPerMeter * Height;

            bool isMouseNearlyUp = dx <= absWidth && dy <= absHeight;
            if (isMouseNearlyUp)
            {
                if (isClicked)
                {
                    isClicked = false;
                    isClick(this);
                }
            }
            else
            {
                if (isPressed)
                {
                    isClicked = false;
                    isDown(this);
                }
            }
        }

        private void onDownSlot()
        {
            startClickPosition = Input.mousePosition;
            isPressed = true;
        }

        /// <summary>
        /// Only a touch in the Ended phase counts as release. Resetting startClickPosition to the
        /// release point makes dx and dy zero in that frame's LateUpdate, so a release that was
        /// never dragged out raises isClick.
        /// </summary>
        private void onUpSlot()
        {
            if (uiItemSlot.Touch.phase == TouchPhase.Ended)
            {
                startClickPosition = Input.mousePosition;
                isPressed = false;
            }
        }

        private void rotateSlot(float angle)
        {
            rotateTweener = iconTransform.DORotate(new Vector3(0, 0, angle), timeOfRotateTweenAnimation).SetEase(Ease.Linear);
        }
    }
}

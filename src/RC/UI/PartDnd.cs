using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The part being dragged in the rover builder: its type, its rotation and its icon. The game
    /// mode decides with CanDndDrop whether it may be dropped on a slot.
    /// </summary>
    public class PartDnd : MonoBehaviour
    {
        [SerializeField]
        private tk2dSprite icon;

        public CoreDataShop.PartType PartType { get; private set; }
        public float RotatePosition { get; private set; }

        public void SetType(CoreDataShop.PartType partType, float rotatePosition)
        {
            PartType = partType;
            RotatePosition = rotatePosition;
            icon.SetSprite((int)partType);
            icon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotatePosition));
        }
    }
}

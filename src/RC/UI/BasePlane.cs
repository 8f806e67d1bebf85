/*
 * Base for rectangular UI cards whose size is read from a background sprite. Width and Height are
 * the sprite's bounds doubled from their extents, and the Total sizes add one fixed Border so
 * cards can be laid out in a row. Lifecycle hooks are virtual so subclasses override them and call
 * base.
 */
namespace RC.UI
{
    using UnityEngine;

    public class BasePlane : MonoBehaviour
    {
        [SerializeField] protected tk2dSprite backgroundSprite;

        /// <summary>
        /// Gap kept between neighbouring cards, in world units.
        /// </summary>
        public virtual float Border
        {
            get
            {
                return 0.2f;
            }
        }

        public virtual float Width
        {
            get
            {
                // Bounds extents are half-sizes, so they are doubled; extents.x of 2 gives a Width
                // of 4.
                return 2 * backgroundSprite.GetBounds().extents.x;
            }
        }

        public virtual float Height
        {
            get
            {
                return 2 * backgroundSprite.GetBounds().extents.y;
            }
        }

        public float TotalWidth
        {
            get
            {
                // One border per card; with Width 4 this gives 4.2, the step between card origins
                // in a row.
                return Width + Border;
            }
        }

        public float TotalHeight
        {
            get
            {
                return Height + Border;
            }
        }

        protected virtual void OnDestroy() { }

        protected virtual void Start() { }

        protected virtual void Update() { }

        public virtual void OnEnter() { }

        public virtual void OnExit() { }

        /// <summary>
        /// Changes only the background sprite, either by its id or by its name, and leaves its size
        /// to the sprite.
        /// </summary>
        protected void SetBackground(int spriteId)
        {
            backgroundSprite.SetSprite(spriteId);
        }

        protected void SetBackground(string spriteName)
        {
            backgroundSprite.SetSprite(spriteName);
        }
    }
}

using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Plain button with a label and a sprite that callers can swap by id.
    /// </summary>
    public class SimpleBtn : BaseButton
    {
        public tk2dTextMesh btnTextMesh;

        public int btnFirstSpriteID
        {
            get { return btnFirstSprite.spriteId; }
            set { btnFirstSprite.SetSprite(value); }
        }

        public void SetText(string text)
        {
            btnTextMesh.text = text;
            btnTextMesh.Commit();
        }

        /// <summary>
        /// Drops every click handler, for dialogs that re-wire the same button for each content.
        /// </summary>
        public void UnsubscribeAll()
        {
            OnButtonClick = sender => { };
        }
    }
}

/*
 * Shows a level-complete caption with the current user level put into a preset text, fades it to
 * transparent over half a second, then hides it and restores its normal color so that the next
 * call starts fully visible.
 */
using DG.Tweening;
using UnityEngine;

namespace RC
{
    public class NewLevelBooble : MonoBehaviour
    {
        [SerializeField] 
        private tk2dTextMesh textMesh;

        private void Awake()
        {
        }

        public void showBooble()
        {
            textMesh.gameObject.SetActive(true);
            textMesh.text = TextPresets.Get(TextPresets.LVL_N_COMPLETE).Replace(TextPresets.NUM, CoreData.CurrentLevel.userLevel.ToString());
            textMesh
                .DOColor(ColorPresets.TRANSPARENT, 0.5f)
                .SetEase(Ease.InQuint)
                .OnComplete(completeTweenAnimation);
        }

        private void completeTweenAnimation()
        {
            textMesh.gameObject.SetActive(false);
            textMesh.color = ColorPresets.NORMAL;
        }
    }
}

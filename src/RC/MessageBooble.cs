using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// A short message over the scene: shown at once, kept for the given time, then faded out and
    /// hidden. A new message replaces the one on screen.
    /// </summary>
    public class MessageBooble : MonoBehaviour
    {
        private const float FADE_TIME = 0.5f;

        [SerializeField]
        private tk2dTextMesh textMesh;

        private Tweener fadeTween;

        public void ShowBooble(string text, float showTime)
        {
            StopAllCoroutines();
            if (fadeTween != null)
                fadeTween.Kill();
            gameObject.SetActive(true);
            textMesh.gameObject.SetActive(true);
            textMesh.color = ColorPresets.NORMAL;
            textMesh.text = text;
            textMesh.Commit();
            StartCoroutine(hideAfter(showTime));
        }

        private IEnumerator hideAfter(float showTime)
        {
            yield return new WaitForSeconds(showTime);
            fadeTween = textMesh.DOColor(ColorPresets.TRANSPARENT, FADE_TIME)
                .SetEase(Ease.InQuint)
                .OnComplete(completeFade);
        }

        private void completeFade()
        {
            textMesh.gameObject.SetActive(false);
            textMesh.color = ColorPresets.NORMAL;
        }
    }
}

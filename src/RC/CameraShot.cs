/*
 * Captures the current view into a new screen-sized RenderTexture. The background camera renders
 * into it first, then the planet camera, and the texture is stored as the current level's
 * GamePhoto.
 */
using System.Collections;
using UnityEngine;

namespace RC
{
    public class CameraShot : MonoBehaviour
    {
        [SerializeField]
        private Camera cameraPlanet;

        [SerializeField]
        private Camera cameraBG;

        public void MakeShot()
        {
            StartCoroutine("makeShotCoroutine");
        }

        private IEnumerator makeShotCoroutine()
        {
            var newPhotoTexture = new RenderTexture((int)CameraConfig.ScreenWidth, (int)CameraConfig.ScreenHeight, 24, RenderTextureFormat.ARGB32);
            // The previously active render target is saved and restored afterwards, so later
            // rendering uses the same target as before.
            var cameraRTPrev = RenderTexture.active;
            RenderTexture.active = newPhotoTexture;

            cameraBG.targetTexture = newPhotoTexture;
            // Each camera's target is cleared right after its render, so the camera returns to
            // drawing on its usual output.
            cameraBG.Render();
            cameraBG.targetTexture = null;

            cameraPlanet.targetTexture = newPhotoTexture;
            cameraPlanet.Render();
            cameraPlanet.targetTexture = null;

            RenderTexture.active = cameraRTPrev;

            CoreData.CurrentLevel.GamePhoto = newPhotoTexture;

            yield return new WaitForFixedUpdate();
        }
    }
}

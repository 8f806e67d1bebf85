/*
 * Holds the global camera scale: a pixels-per-meter constant and a zoom factor whose setter logs
 * the change and raises OnCameraZoomFactorChanged. Screen size is read from the tk2d camera's
 * target resolution, in pixels or in world units derived from both settings.
 */
using System;
using RC;

public static class CameraConfig
{
		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check even when nothing
		/// has subscribed.
		/// </summary>
		public static event Action OnCameraZoomFactorChanged = () => { };

		public static float PixelsPerMeter = 50;
		static float cameraZoomFactorCache = 1f;

		public static float CameraZoomFactor
		{
				get {
						return cameraZoomFactorCache;
				}
				// Raises the event on every assignment, even when the value is unchanged, and only
				// after storing it so handlers read the new value.
				set {
						UnityEngine.Debug.Log("CameraZoomFactor change old value: " + cameraZoomFactorCache + " to new value: " + value + " in game state: " + CoreData.gameState);
						cameraZoomFactorCache = value;
						OnCameraZoomFactorChanged();
				}
		}

		public static float ScreenWidth
		{
				get { return tk2dCamera.Instance.TargetResolution.x; }
		}

		public static float ScreenHeight
		{
				get { return tk2dCamera.Instance.TargetResolution.y; }
		}

		public static float ScreenWidthPerUnits
		{
				// For example, a target width of 1024 at 50 px/m and zoom 2 gives 1024 / 100 =
				// 10.24 world units across.
				get { return tk2dCamera.Instance.TargetResolution.x / (PixelsPerMeter * CameraZoomFactor); }
		}

		public static float ScreenHeightPerUnits
		{
				get { return tk2dCamera.Instance.TargetResolution.y / (PixelsPerMeter * CameraZoomFactor); }
		}
}

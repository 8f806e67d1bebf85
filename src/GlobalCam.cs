/*
 * Makes the planet camera follow a target point and zooms it by car speed. Head sets the static
 * CameraPosition each frame, which raises ChangeCameraPostion; the enabled instance then moves the
 * planet camera 90% of the way toward it unless a position tween is running.
 * SetCameraPositionWithAnimation tweens the position toward a fixed value or a getter, and either
 * takes zoom over with a fixed factor or gives it back to speed control. Speed zoom listens to
 * CarBlackBox.speedWasChanged only while it is switched on.
 */
using System;
using UnityEngine;
using DG.Tweening;
using RC.CarElement;
using TORDATOR;

public class GlobalCam : MonoBehaviour
{
    /// <summary>
    /// Floor for the planet camera's zoom factor: below it the speed zoom stops scaling by speed
    /// and heads for a fixed 0.41.
    /// </summary>
    private const float MIN_ZOOM_FACTOR = 0.4f;
    
    /// <summary>
    /// Raised by the CameraPosition setter; the empty default lambda lets it be invoked with no
    /// subscribers and no null check.
    /// </summary>
    public static Action<Vector2> ChangeCameraPostion = (position) => { };

    public tk2dCamera planetCamera;
    private Tweener positionCameraTweenAnimationCache;
    private Tweener zoomCameraTweenAnimationCache;
    private Transform cameraTransformCache;
    private Transform planetCameraTransformCache;
    private float maxZoomDecrement = 0.6f;
    private float maxSpeed = 50f;
    private static GlobalCam instanceCache;
    private static Vector2 cameraPositionCache;
    private bool zoomBySpeedEnableCahce;

    private Vector3 startCameraPosition = Vector3.zero;

    /// <summary>
    /// Assigning a new tween kills the one stored before, so only one position tween runs at a
    /// time; the zoom property below works the same way.
    /// </summary>
    private Tweener positionCameraTweenAnimation
    {
        get
        {
            return positionCameraTweenAnimationCache;
        }
        set
        {
            if (positionCameraTweenAnimationCache != null)
            {
                positionCameraTweenAnimationCache.Kill();
            }
            
            positionCameraTweenAnimationCache = value;
        }
    }
    private Tweener zoomCameraTweenAnimation
    {
        get
        {
            return zoomCameraTweenAnimationCache;
        }
        set
        {
            if (zoomCameraTweenAnimationCache != null)
            {
                zoomCameraTweenAnimationCache.Kill();
            }

            zoomCameraTweenAnimationCache = value;
        }
    }

    private Transform cameraTransform
    {
        get
        {
            if (cameraTransformCache == null)
            {
                cameraTransformCache = gameObject.transform;
            }
            return cameraTransformCache;
        }
        set
        {
            cameraTransformCache = value;
        }
    }
    private Transform planetCameraTransform
    {
        get
        {
            if (planetCameraTransformCache == null)
            {
                planetCameraTransformCache = planetCamera.transform;
            }
            return planetCameraTransformCache;
        }
        set
        {
            planetCameraTransformCache = value;
        }
    }

    static private GlobalCam instance
    {
        get
        {
            return RC2Utill.GetInstance(ref instanceCache);
        }
    }

    /// <summary>
    /// Static so code with no reference to the camera can set the follow target; every set, even to
    /// the same value, raises ChangeCameraPostion.
    /// </summary>
    static public Vector2 CameraPosition
    {
        get
        {
            return cameraPositionCache;
        }
        set
        {
            cameraPositionCache = value;
            ChangeCameraPostion(CameraPosition);
        }
    }

    private bool zoomBySpeedEnable
    {
        get
        {
            return zoomBySpeedEnableCahce;
        }
        set
        {
			// The guard keeps the speed handler from being subscribed twice, or removed when it
			// was never added.
			if (zoomBySpeedEnableCahce == value) {
				return;
			}

			zoomBySpeedEnableCahce = value;

            if (zoomBySpeedEnableCahce)
            {
                CarBlackBox.speedWasChanged += cameraZoomChanged;
            }
            else
            {
                CarBlackBox.speedWasChanged -= cameraZoomChanged;
            }
        }
    }

    private void OnEnable()
    {
        ChangeCameraPostion += cameraPositionWasChanged;
        zoomBySpeedEnable = true;
        GetComponent<Camera>().orthographicSize = 7;
        cameraTransform.position = new Vector3(0, 1, -30);
        startCameraPosition = planetCameraTransform.position;
    }

    private void OnDisable()
    {
        zoomBySpeedEnable = false;
        ChangeCameraPostion -= cameraPositionWasChanged;
    }

    private void cameraPositionWasChanged(Vector2 position)
    {
        // A running position tween owns the planet camera, so follow updates are ignored until its
        // OnComplete clears the field.
        if (positionCameraTweenAnimationCache != null)
        {
            return;
        }

        // Moves 90% of the remaining gap per update and keeps z; camera x 0 with target x 10 gives
        // x 9.
        Vector2 value = Vector2.Lerp(new Vector2(planetCameraTransform.position.x, planetCameraTransform.position.y), CameraPosition, 0.9f);
        planetCameraTransform.position = new Vector3(value.x, value.y, planetCameraTransform.position.z);
    }

    private void cameraZoomChanged()
    {
		float newZoomFactor = 0.41f;
		// Below the floor the target is 0.41, just above 0.4, so the next speed change scales by
		// speed again.
		if (planetCamera.ZoomFactor >= MIN_ZOOM_FACTOR) {
			// Example: speed -25 with maxSpeed 50 gives 0.5, so the target is CameraZoomFactor
			// minus 0.3; speeds of 50 or more are capped at the full 0.6 decrement.
			float differenceSpeed = Math.Abs (CarBlackBox.speed) / maxSpeed;
			differenceSpeed = (differenceSpeed > 1) ? 1 : differenceSpeed;
			newZoomFactor = CameraConfig.CameraZoomFactor - (maxZoomDecrement * differenceSpeed);
		}
        // Each speed change starts a 0.5 s linear tween that replaces the one before it.
        zoom(newZoomFactor, 0.5f, Ease.Linear);
    }

    static public void SetCameraPositionWithAnimation(Vector2 value, float zoom = -1, float duration = 0.4f, Ease ease = Ease.Linear)
    {
        instance.setCameraPositionWithAnimation(() => { return value; }, zoom, duration, ease);
    }
    static public void SetCameraPositionWithAnimation(DG.Tweening.Core.DOGetter<Vector2> value, float zoom = -1, float duration = 0.4f, Ease ease = Ease.Linear)
    {
        instance.setCameraPositionWithAnimation(value, zoom, duration, ease);
    }

    private void setCameraPositionWithAnimation(DG.Tweening.Core.DOGetter<Vector2> getPosition, float zoomFactor, float duration, Ease ease)
    {
        Vector3 prevCamPos = planetCameraTransform.position;

        // The getter is read on every tween step, so a moving target is followed, while the start
        // point stays the position captured above.
        positionCameraTweenAnimation = DOTween.To(x =>
        {
            Vector3 pos = getPosition();
            pos.z = planetCameraTransform.position.z;
            planetCameraTransform.position = Vector3.Lerp(prevCamPos, pos, x);
        }, 0, 1, duration).SetEase(ease).OnComplete(() =>
        {
            positionCameraTweenAnimation = null;
        });

        // A negative zoom gives zoom back to speed control; a positive one turns speed control off
        // and tweens to that factor, but only if speed control was on, otherwise the zoom is left
        // as it is; zero changes nothing.
        if (zoomBySpeedEnable == false)
        {
            if (zoomFactor < 0)
            {
                zoomBySpeedEnable = true;
            }
        }
        else
        {
            if (zoomFactor > 0)
            {
                zoomBySpeedEnable = false;
                zoom(zoomFactor, duration, ease);
            }
        }
    }

    /// <summary>
    /// Tweens ZoomFactor from its current value; the property setter replaces any zoom tween
    /// already running.
    /// </summary>
    private void zoom(float zoomFactor, float duration, Ease ease)
    {
        zoomCameraTweenAnimation = DOTween.To(x =>
        {
            planetCamera.ZoomFactor = x;
        }, planetCamera.ZoomFactor, zoomFactor, duration).SetEase(ease);
    }
}

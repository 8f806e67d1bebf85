/*
 * Moves ElevatingObject back and forth between StartPoint and EndPoint with DOTween. It tweens the
 * Rigidbody2D when one is set or found in Awake, and otherwise the Transform. ForvardAnimation and
 * BackAnimation start each other from OnComplete, and every new leg is stored through
 * elevatorMotionTweener, which kills the previous tween. With ServiceObjectsCanMove on, each leg
 * targets the points' live positions. With it off, cached positions are used, and Update fires
 * ServiceObjectsPositionChanged when a point moves; that refreshes the cache and restarts the
 * motion from the start point.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace RC.ActionObjects
{
    [SelectionBase]
    public class LoopElevator : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate, so it is not null before any handler is added; OnEnable
        /// adds the restart handler.
        /// </summary>
        public Action ServiceObjectsPositionChanged = () => { };
        /// <summary>
        /// When true, each leg reads the live StartPoint and EndPoint positions. When false, the
        /// cached snapshots are used, and moving a point triggers a restart.
        /// </summary>
        public bool ServiceObjectsCanMove;

        [System.Serializable]
        public struct ServiceObjects
        {
            public Transform StartPoint;
            public Transform EndPoint;
            public Transform ElevatingObject;
            public Rigidbody2D ElevatingObjectRigidbody2D;
        }

        [SerializeField]
        private LoopElevator.ServiceObjects serviceObjects;

        /// <summary>
        /// This is the duration in seconds of one leg, so larger values move more slowly; 2 gives 2
        /// seconds each way and a 4-second round trip.
        /// </summary>
        [SerializeField, Header("Elevator settings"), Tooltip("Time of motion from StartPoint to EndPoint."), Range(0.1f, 20)]
        private float animationSpeed;

        [SerializeField]
        private AnimationType animationType;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private Tweener elevatorMotionTweenerCache;

        public enum AnimationType
        {
            Linear,
            EaseInOutSine,
            EaseInOutQuad,
            EaseInOutCubic,
            EaseInOutQuart,
            EaseInOutQuint,
            EaseInOutExpo,
            EaseInOutCirc,
            EaseInOutElastic,
            EaseInOutBack,
            EaseInOutBounce
        }

        /// <summary>
        /// Maps the inspector choice to a DOTween ease; any value outside the enum falls back to
        /// Linear.
        /// </summary>
        private Ease EaseAnimationType
        {
            get
            {
                switch (animationType)
                {
                    case AnimationType.Linear:
                        return Ease.Linear;
                    case AnimationType.EaseInOutSine:
                        return Ease.InOutSine;
                    case AnimationType.EaseInOutQuad:
                        return Ease.InOutQuad;
                    case AnimationType.EaseInOutCubic:
                        return Ease.InOutCubic;
                    case AnimationType.EaseInOutQuart:
                        return Ease.InOutQuart;
                    case AnimationType.EaseInOutQuint:
                        return Ease.InOutQuint;
                    case AnimationType.EaseInOutExpo:
                        return Ease.InOutExpo;
                    case AnimationType.EaseInOutCirc:
                        return Ease.InOutCirc;
                    case AnimationType.EaseInOutElastic:
                        return Ease.InOutElastic;
                    case AnimationType.EaseInOutBack:
                        return Ease.InOutBack;
                    case AnimationType.EaseInOutBounce:
                        return Ease.InOutBounce;
                    default:
                        return Ease.Linear;
                }
            }
        }

        /// <summary>
        /// Assigning kills the running tween without completing it, so its OnComplete never chains
        /// a second, parallel motion.
        /// </summary>
        private Tweener elevatorMotionTweener
        {
            get { return elevatorMotionTweenerCache; }
            set
            {
                if (elevatorMotionTweenerCache != null)
                {
                    elevatorMotionTweenerCache.Kill(false);
                }

                elevatorMotionTweenerCache = value;
            }
        }

        /// <summary>
        /// Awake runs before the first OnEnable, so the snapshots and the starting placement exist
        /// before the first tween begins.
        /// </summary>
        private void Awake()
        {
            startPosition = serviceObjects.StartPoint.position;
            endPosition = serviceObjects.EndPoint.position;

            if (serviceObjects.ElevatingObjectRigidbody2D == null)
            {
                // A body found on the elevating object sends every later leg through the
                // Rigidbody2D tweens instead of the Transform.
                serviceObjects.ElevatingObjectRigidbody2D = serviceObjects.ElevatingObject.GetComponent<Rigidbody2D>();
            }

            serviceObjects.ElevatingObject.position = startPosition;
        }

        private void OnEnable()
        {
            // On re-enable, the tween starts from wherever the object is now and heads for the end
            // point.
            ForvardAnimation();
            ServiceObjectsPositionChanged += ServiceObjectsPositionChangedAction;
        }

        private void OnDisable()
        {
            ServiceObjectsPositionChanged -= ServiceObjectsPositionChangedAction;
        }

        private void Update()
        {
            // Unity's Vector3 != ignores differences below a tiny tolerance. Once the handler
            // refreshes the snapshots, the condition turns false, so one move fires the event
            // once.
            if (!ServiceObjectsCanMove && (serviceObjects.StartPoint.position != startPosition || serviceObjects.EndPoint.position != endPosition))
            {
                if (ServiceObjectsPositionChanged != null)
                {
                    ServiceObjectsPositionChanged();
                }
            }
        }

        private void ForvardAnimation()
        {
            if (serviceObjects.ElevatingObjectRigidbody2D != null)
            {
                // The target is read when the leg starts, so in live mode a point moved mid-leg is
                // reached only on a later leg.
                if (ServiceObjectsCanMove)
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.DOMove(serviceObjects.EndPoint.position, animationSpeed).SetEase(
                        EaseAnimationType).
                        OnComplete(BackAnimation);
                else
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.DOMove(endPosition, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(BackAnimation);
            }
            else
            {
                if (ServiceObjectsCanMove)
                    elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(serviceObjects.EndPoint.position, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(BackAnimation);
                else
                    elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(endPosition, animationSpeed).SetEase(EaseAnimationType).OnComplete(BackAnimation);
            }
        }

        private void BackAnimation()
        {
            // Mirrors ForvardAnimation toward the start point; the two methods call each other
            // through OnComplete, giving an endless ping-pong.
            if (serviceObjects.ElevatingObjectRigidbody2D != null)
            {
                if (ServiceObjectsCanMove)
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.DOMove(serviceObjects.StartPoint.position, animationSpeed).SetEase(
                        EaseAnimationType).
                        OnComplete(ForvardAnimation);
                else
                    elevatorMotionTweener = serviceObjects.ElevatingObjectRigidbody2D.DOMove(startPosition, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(ForvardAnimation);
            }
            else
            {
                if (ServiceObjectsCanMove)
                    elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(serviceObjects.StartPoint.position, animationSpeed).SetEase(EaseAnimationType).
                        OnComplete(ForvardAnimation);
                else
                    elevatorMotionTweener = serviceObjects.ElevatingObject.DOMove(startPosition, animationSpeed).SetEase(EaseAnimationType).OnComplete(
                        ForvardAnimation);
            }
        }

        private void ServiceObjectsPositionChangedAction()
        {
            startPosition = serviceObjects.StartPoint.position;
            endPosition = serviceObjects.EndPoint.position;
            // The object is placed through its Transform even when a Rigidbody2D drives the tween.
            // The restart that follows kills the old leg through the setter before starting a new
            // forward leg.
            serviceObjects.ElevatingObject.position = startPosition;

            ForvardAnimation();
        }
    }
}

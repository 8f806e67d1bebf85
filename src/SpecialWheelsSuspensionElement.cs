/*
 * Keeps an object stretched between two points: every frame it moves to their midpoint and turns
 * so its up axis points from point1 toward point2, with testVector as forward. If either point is
 * unset, every callback returns early and thisTransform is never cached.
 */
using UnityEngine;

public class SpecialWheelsSuspensionElement : MonoBehaviour {
    [SerializeField]
    private Transform point1;
    [SerializeField]
    private Transform point2;

    [SerializeField]
    private Vector3 testVector = Vector3.forward;

    private Transform thisTransform;

    private float zOffset;

    private Vector3 pos1 = Vector3.zero, pos2 = Vector3.zero;

    private Vector3 startPosition = Vector3.zero;

    private Quaternion startRotation = Quaternion.identity;

    void Awake() {
        if (point1 == null || point2 == null) {
            return;
        }

        thisTransform = gameObject.transform;
    }

    void Start() {
        if (point1 == null || point2 == null) {
            return;
        }
        startPosition = thisTransform.position;
        startRotation = thisTransform.rotation;
    }

    void Update() {
        if (point1 == null || point2 == null) {
            return;
        }
        pos1 = point1.transform.position;
        pos2 = point2.transform.position;

        var transformPosition = (pos1 + pos2) / 2;
        thisTransform.position = transformPosition;
        transformPosition.z += zOffset;

        // testVector sets forward and the point1-to-point2 direction sets up, so the element stays
        // aligned along the segment.
        thisTransform.rotation = Quaternion.LookRotation(testVector, pos2 - pos1);
    }
}

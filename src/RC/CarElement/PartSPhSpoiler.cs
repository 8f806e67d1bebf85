/*
 * Pushes the body along its own down axis, with a force that peaks when the velocity is horizontal
 * and falls to zero when it points straight up or down.
 */
using UnityEngine;


namespace RC.CarElement {
    public class PartSPhSpoiler : PartSpecialPhysics {
        [SerializeField]
        private PartSPrSpoiler properties;

        [SerializeField]
        private MeshCollider SPhCollider;
        
        protected override void Start() {
            base.Start();

            if (SPhCollider != null) {
                SPhCollider.convex = true;
            }
            thisRigidbody = GetComponent<Rigidbody2D>();
        }

        private Rigidbody2D thisRigidbody;

        protected override void FixedUpdate() {
            base.FixedUpdate();

            // An angle of 90° gives 1, and 0° or 180° give 0. For example, 45° gives 1 - |0.25 -
            // 0.5|·2 = 0.5.
            float multi = 1 - Mathf.Abs(Vector3.Angle(Vector3.up, thisRigidbody.velocity) / 180 - 0.5f) * 2;
            thisRigidbody.AddForce(-thisRigidbody.transform.up * multi * properties.Properties.LiftCoefficient);
        }
            
    }
}

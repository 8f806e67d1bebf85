/*
 * Reports a wheel's ground contacts to CarBlackBox under the part's Id and sprays dirt or snow
 * particles while the wheel stays in contact. Enter and stay register the collision and exit
 * removes it, each only while the part's special physics is enabled. The spray tilts and fires
 * according to how fast the wheel spins and moves, and its material follows the tag of the surface
 * touched.
 */
using UnityEngine;


namespace RC.CarElement {
    public class Wheel : MonoBehaviour {
        [SerializeField]
        private Part part;

        /// <summary>
        /// Overwritten on each contact by the computed spray strength.
        /// </summary>
        [SerializeField]
        private int strong;

        [SerializeField]
        private ParticleSystem DirtEmit;

        /// <summary>
        /// Runtime copy of DirtEmit set in Awake, used by the rest of the class.
        /// </summary>
        private ParticleSystem dirtEmit;

        private Transform dirtEmitTransformCache;

        private Transform dirtEmitTransform
        {
            get
            {
                // Fetches the transform again from dirtEmit if the cache was cleared.
                if(dirtEmitTransformCache == null)
                {
                    dirtEmitTransformCache = dirtEmit.transform;
                }

                return dirtEmitTransformCache;
            }
            set
            {
                dirtEmitTransformCache = value;
            }
        }

        [SerializeField]
        CircleCollider2D sphereCollider;

        [SerializeField]
        Rigidbody2D wheelRigidbody;

        [Header ("Matarials for emit")]
        [SerializeField]
        Material dirtMaterial;
        [SerializeField]
        Material snowMaterial;

        /// <summary>
        /// Cooldown, counted in stay callbacks, between emissions.
        /// </summary>
        int tik;

        /// <summary>
        /// Starts at Dirt, so no material is assigned until a snow contact first switches it.
        /// </summary>
        private TypeOfMaterial activeMaterial = TypeOfMaterial.Dirt;

        private void Awake () {
            dirtEmit = DirtEmit;
            dirtEmitTransformCache = dirtEmit.transform;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                CarBlackBox.UpdateCollision(collision, part.Id);
                // Hit volume scales with the impact's relative speed.
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_wheelgroundHit, collision.relativeVelocity.magnitude);
            }
        }

        void OnCollisionStay2D(Collision2D collision) {
            if (part != null && part.Properties != null && part.Properties.SpecialPhysics != null && part.Properties.SpecialPhysics.PartIsEnable && collision != null) {
                CarBlackBox.UpdateCollision(collision, part.Id);
                dirtFX(collision);
            }
        }

        void OnCollisionExit2D(Collision2D collision)
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                CarBlackBox.DeleteCollision(part.Id);
            }
        }

        private void dirtFX(Collision2D collision) {
            var particleMaterial = dirtEmit.GetComponent<Renderer>();
            if (particleMaterial != null && collision.contacts.Length > 0) {
                dirtEmitTransform.position = collision.contacts[0].point;
                if (collision.contacts[0].otherCollider.transform.tag.Equals(TagPresets.Snow)) {
                    // The material is reassigned only when the surface type changes, not on every
                    // contact.
                    if (snowMaterial != null && activeMaterial != TypeOfMaterial.Snow) {
                        particleMaterial.material = snowMaterial;
                        activeMaterial = TypeOfMaterial.Snow;
                    }
                } else {
                    if (dirtMaterial != null && activeMaterial != TypeOfMaterial.Dirt) {
                        particleMaterial.material = dirtMaterial;
                        activeMaterial = TypeOfMaterial.Dirt;
                    }
                }
            }

            // Mixes spin and linear speed. For example, angular velocity 720, radius 0.5 and
            // velocity (3, 1) give 720/360·0.5 + 4 = 5.
            strong = (int)Mathf.Floor(wheelRigidbody.angularVelocity / 360 * sphereCollider.radius + (wheelRigidbody.velocity.x + wheelRigidbody.velocity.y));
            // The tilt uses the signed value, so the spray leans with the direction of motion; the
            // sign is dropped only afterwards, for the threshold.
            dirtEmitTransform.eulerAngles = new Vector3(-90 + strong*4, 90, 0);
            if (tik > 0)
                tik--;
            if (strong < 0)
                strong = -strong;
            // Emits one particle when |strong| exceeds 10 and the cooldown has run out; resetting
            // tik to 2 allows at most one emission every third stay callback.
            if (strong > 10 && tik <= 0) {
                dirtEmit.startSpeed = Random.Range(strong / 4f, strong / 6f);
                dirtEmit.Emit(1);
                tik = 2;
            }
        }
        #region Nested type: TypeOfMaterial

        private enum TypeOfMaterial {
            None,
            Dirt,
            Snow
        }

        #endregion
    }
}

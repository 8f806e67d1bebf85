/*
 * Destroys car parts that fall into a lava trigger area and shows splash particles where they
 * land. OnTriggerEnter2D finds the Part for the entering collider, sets the shared delay on
 * PartPhysics and raises the part's lava destruction. Non-cabin parts also get an upward kick.
 * destroedParts makes each part or matched collider count only once. Splash systems come from a
 * pool that grows by cloning its first entry, up to maxCollideParticlesNumber, and the looping
 * lava particles are paused while off-screen.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.CarElement;

namespace RC
{
    [RequireComponent(typeof(RageSpline))]
    public class Lava : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem lavaParticles;
        [SerializeField]
        private RageSpline spline;

        [SerializeField]
        private List<ParticleSystem> collideParticles;
        
        Vector2 offset;

        [Range(0, 3)]
        [SerializeField]
        float delayBeforePartDestruction = 1;

        [Range(0, 3)]
        [SerializeField]
        float minimalPushUpForce = 1;

        [Range(0, 3)]
        [SerializeField]
        float maximalPushUpForce = 2;

        [SerializeField]
        int maxCollideParticlesNumber = 7;

        /// <summary>
        /// Holds both Part and Collider2D entries, so parts and other matched colliders share one
        /// once-only list. The list is never cleared.
        /// </summary>
        List<object> destroedParts = new List<object>();
        
        private void Start()
        {
            var collider = GetComponent<Collider2D>();
            if (collider != null)
            {
                // As a trigger, the lava lets objects sink in and raises enter events instead of
                // colliding.
                collider.isTrigger = true;
            }

            // Lava particles start paused until the renderer becomes visible.
            OnBecameInvisible();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // find part in trigger
            Part part = getPart(other);
            if (part != null && !destroedParts.Contains(part))
            {
                PartPhysics.DELAY_BEFORE_DESTRUCTION = delayBeforePartDestruction;
                part.OnPartDestroy(Part.DestroyReason.Lava);
                if (!part.Info.IsCabin)
                {
                    float forceAmount = UnityEngine.Random.Range(minimalPushUpForce, maximalPushUpForce);
                    // gravity.y is negative, so Vector2.down times it points up. With gravity
                    // -9.81 and force 1.5, the impulse is (0, 14.7).
                    other.attachedRigidbody.AddForce(Vector2.down * Physics2D.gravity.y * forceAmount, ForceMode2D.Impulse);
                }

                destroedParts.Add(part);
                emitParticles(part.transform.position); 
            }
           
            //if part is null check gameObject layer it may be other object ex. money
            if(part == null && other.gameObject.layer == 13 && !destroedParts.Contains(other))
            {
                destroedParts.Add(other);
                emitParticles(other.transform.position);
            }
            
        }
        
        
        private void OnBecameVisible()
        {
            lavaParticles.Play(false);
        }
        
        private void OnBecameInvisible()
        {
            lavaParticles.Pause(false);
        }

        private Part getPart(Collider2D partCollider)
        {
            var part = partCollider.GetComponent<Part>();
            if (part == null)
            {
                part = partCollider.GetComponentInParent<Part>();
            }
            return part;
        }

        private ParticleSystem instatiateCollideParticles()
        {
            // Clones the first entry, so the list needs at least one system. The copy is stopped
            // and parented to the lava.
            ParticleSystem newOne = Instantiate(collideParticles[0]) as ParticleSystem;
            newOne.Stop();
            newOne.transform.parent = transform;
            return newOne;
        }

        private void emitParticles(Vector3 position)
        {
            // Reuses the first system that is not playing. If all are busy, a new one is cloned
            // while the pool is below maxCollideParticlesNumber; otherwise no splash is shown.
            int freeParticleIndex = -1;
            for (int i = 0; i < collideParticles.Count; i++)
            {
                if (!collideParticles[i].isPlaying)
                {
                    freeParticleIndex = i;
                    break;
                }
            }

            ParticleSystem particle = null;
            if (freeParticleIndex > -1)
            {
                particle = collideParticles[freeParticleIndex];
            }
            else if (collideParticles.Count < maxCollideParticlesNumber)
            {
                particle = instatiateCollideParticles();
                collideParticles.Add(particle);
            }

            if (particle != null)
            {
                particle.transform.position = position;
                particle.Play();
            }
        }
    }
}

/*
 * Follows the pilot's head: each frame it feeds the head position to the global camera, and a head
 * collision that passes the filters ends the run by marking the pilot down and showing the broken
 * head and a bang effect.
 */
using UnityEngine;
using RC.Fx;
using RC.CarElement;

namespace RC
{
    /// <summary>
    /// Class that is dependent on the collider-point selected for GlobalCamera. broken helmet of the pilot and Death Environment
    /// </summary>
    public class Head : MonoBehaviour
    {
	    [SerializeField]
	    private PartSPrCabin cabinSpecialProperties;
        [SerializeField]
        private GameObject BrokenHead;
        [SerializeField]
        private BangFX bangFx;

        private Transform transCache;
        private bool headHitFxAlreadyPlayed = false;

        private Transform headTransform
        {
            get
            {
                if (transCache == null)
                {
                    transCache = transform;
                }
                return transCache;
            }
            set
            {
                transCache = value;
            }
        }


        void OnEnable()
        {
        }

        void Update()
        {
            // The follow target leads the head by 5 units along x; TriggerAreaCameraAction
            // disables this component to take the camera over.
            GlobalCam.CameraPosition = new Vector2((headTransform.position.x + 5), headTransform.position.y);
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (RoofJoint.EnableRoofJoint)
            {
                return;
            }

            // One contact with layer 11 or with the head's own layer cancels the whole hit, even
            // if other contacts would count.
            foreach (var item in collision.contacts)
            {
                int itemLayer = item.collider.gameObject.layer;
                if (itemLayer == 11 || itemLayer == this.gameObject.layer)
                    return;
            }

            // The hit sound plays once per component lifetime, while the state change and effects
            // repeat on every accepted hit.
            if (!headHitFxAlreadyPlayed)
            {
                headHitFxAlreadyPlayed = true;
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_hithead);
            }
            CoreData.gameState = CoreData.GameState.pilotDown;
            BrokenHead.SetActive(true);
            bangFx.Show(FxConfig.EffectType.HeadKick,this.transform.position);
        }
    }
}

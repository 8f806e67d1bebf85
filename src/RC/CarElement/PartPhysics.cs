/*
 * Connects one car part to physics and input events. It forwards button state changes to the
 * part's special physics, reports contacts to CarBlackBox, and decides from impact speed when the
 * part breaks. Destruction runs through destroyPartWithFx, which breaks the part at once or, for
 * lava, after a delay. startDestroy then shows the broken pieces, deactivates the part and removes
 * its joints. SavePartJoints snapshots the joint bodies when the rover is built, so that
 * IEOnJointBreak can later tell which neighbours lost their connection. Event subscriptions are
 * made in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using RC.Fx;
using System.Collections;
using System.Collections.Generic;
using RC.UI;

namespace RC.CarElement
{
    public class PartPhysics : MonoBehaviour
    {
        [SerializeField]private Part part;
        [SerializeField] private Destroible destroible;
        /// <summary>
        /// Shared by every PartPhysics instance. Lava writes it just before raising a lava
        /// destruction, so the delay in force is whatever the last lava set.
        /// </summary>
        public static float DELAY_BEFORE_DESTRUCTION = 1;

        #region private members
        private bool forwardMotionisActive;
        private bool backMotionisActive;
        private bool turboMotionisActive;
        private bool jetMotionisActive;

        /// <summary>
        /// Guards startDestroy and the collision checks so a part breaks at most once per enable;
        /// OnEnable resets it.
        /// </summary>
        private bool partWasDestroyed = false;
        #endregion

        /// <summary>
        /// SavePartJoints fills both lists with one entry per PartJoints slot, null where the slot
        /// was null, so index i in each list matches slot i.
        /// </summary>
        List<Rigidbody2D> Rigidbody2DCache = new List<Rigidbody2D>();
        List<Rigidbody2D> ConnectedbodyCache = new List<Rigidbody2D>();

        private void Awake()
        {
            // Broken pieces start hidden; startDestroy is what shows them.
            disableBrokenObjects();
        }

        private void OnEnable()
        {
           
            // Moving the effect under this part's parent means deactivating the part in
            // startDestroy does not deactivate the effect along with it.
            if (destroible.BangFxPref != null)
            {
                destroible.BangFxPref.transform.parent = transform.parent; 
            }
            
            CarController.ClickBtnForwardEvent += forwardMotion;
            CarController.ClickBtnBackEvent += backMotion;
            CarController.ClickBtnTurboEvent += turboMotion;
            CarController.ClickBtnJetEvent += jetMotion;
            
            part.OnPartDestroy += destroyPartWithFx;
            RoverBuilder.OnRoverIsBuilded += SavePartJoints;
            partWasDestroyed = false;
        }


        private void OnDisable()
        {
            CarController.ClickBtnForwardEvent -= forwardMotion;
            CarController.ClickBtnBackEvent -= backMotion;
            CarController.ClickBtnTurboEvent -= turboMotion;
            CarController.ClickBtnJetEvent -= jetMotion;
            
            part.OnPartDestroy -= destroyPartWithFx;
            RoverBuilder.OnRoverIsBuilded -= SavePartJoints;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Only enabled parts report contacts; makePartDisable clears the flag and drops the
            // stored collision.
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                CarBlackBox.UpdateCollision(collision, part.Id);
            }

            if (!partWasDestroyed)
            {
                Destroible.DestroyShockAbsorption(collision.relativeVelocity.magnitude);

                // With Health 30, an impact at relative speed 25 plays the hit sound (it is above
                // 20) but leaves the part intact, while 30 or more also breaks it.
                if (collision.relativeVelocity.magnitude > part.Properties.Health * 2 / 3)
                {
                    AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_otherHitGround, collision.relativeVelocity.magnitude * 10);
                }

                if (collision.relativeVelocity.magnitude >= part.Properties.Health)
                {
                    // Raises the part's destroy event, which reaches destroyPartWithFx through the
                    // subscription made in OnEnable.
                    part.OnPartDestroy(Part.DestroyReason.Collision);
                }
            }
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            Color color = Color.green;
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                CarBlackBox.UpdateCollision(collision, part.Id);
            }
            else
            {
                color = Color.red;
            }

            // Contact rays are drawn only with the dev debug flag on, green for an enabled part
            // and red for a disabled one.
            if (SplashDevMenu.isLogDebugInfo)
            {
                foreach (var contact in collision.contacts)
                {
                    Debug.DrawRay(contact.point, (Vector3)contact.normal + new Vector3(5, 5, 5), color);
                }
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                CarBlackBox.DeleteCollision(part.Id);
            }
        }

        private void OnJointBreak(float breakForce)
        {
            StartCoroutine(IEOnJointBreak());
        }

        private void OnJointBreak2D(Joint2D breakedJoint)
        {
            // Both joint-break callbacks feed the same coroutine.
            Debug.Log("PartPhysics.OnJointBreak2D Joint of " + breakedJoint.gameObject.name + " and " + breakedJoint.connectedBody.gameObject.name + "was broken!");
            StartCoroutine(IEOnJointBreak());
        }

        IEnumerator IEOnJointBreak()
        {
            // Waits a frame so the broken joint, which Unity removes after the break callback,
            // compares equal to null in PartJoints.
            yield return null;

            // Indices line up with PartJoints only as they were when SavePartJoints ran, which
            // kept a null entry for each null joint.
            for (int i = 0; i < Rigidbody2DCache.Count; i++)
            {
                // A null slot marks a joint gone since the snapshot. Each body it linked is
                // reported to Connector if it is still active and carries a Part.
                if (part.Connector.PartJoints[i] == null)
                {
                    if (Rigidbody2DCache[i] != null)
                    {
                        if (Rigidbody2DCache[i].gameObject.activeSelf)
                        {
                            Part brokenPrt = Rigidbody2DCache[i].gameObject.GetComponent<Part>();
                            
                            if(brokenPrt != null)
                            {
                                Connector.JointWasBroken(brokenPrt);
                                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash);
                            }
                        }
                    }

                    if (ConnectedbodyCache[i] != null)
                    {
                        if (ConnectedbodyCache[i].gameObject.activeSelf)
                        {
                            Part brokenPrt = ConnectedbodyCache[i].gameObject.GetComponent<Part>();

                            if (brokenPrt != null)
                            {
                                Connector.JointWasBroken(brokenPrt);
                                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash);
                            }
                        }
                    }
                }
            }
            // The gap effect plays even when no slot matched.
            destroyFx(FxConfig.EffectType.GapConnection, gameObject.transform.position);
        }

        #region invoked fuctions
        private void forwardMotion(bool isActive)
        {
            // Only a change of state is forwarded, so repeated events with the same value do not
            // call the special action again. The other three handlers work the same way.
            if (forwardMotionisActive != isActive)
            {
                forwardMotionisActive = isActive;
                part.Properties.SpecialPhysics.ForwardMotionSpecialAction(forwardMotionisActive);
            }
        }

        private void backMotion(bool isActive)
        {
            if (backMotionisActive != isActive)
            {
                backMotionisActive = isActive;
                part.Properties.SpecialPhysics.BackMotionSpecialAction(backMotionisActive);
            }
        }
        private void turboMotion(bool isActive)
        {
            if (turboMotionisActive != isActive)
            {
                turboMotionisActive = isActive;
                part.Properties.SpecialPhysics.TurboMotionSpecialAction(turboMotionisActive);
            }
        }
        private void jetMotion(bool isActive, CarController.BtnJetState state)
        {
            if (jetMotionisActive != isActive)
            {
                jetMotionisActive = isActive;
                part.Properties.SpecialPhysics.JetMotionSpecialAction(jetMotionisActive, state);
            }
        }

        /// <summary>
        /// Runs when the rover finishes building. Clearing first keeps the lists from growing
        /// across rebuilds and realigns them with the current joints.
        /// </summary>
        private void SavePartJoints()
        {
            Rigidbody2DCache.Clear();
            ConnectedbodyCache.Clear();

            foreach (var joint in part.Connector.PartJoints)
            {
                if (joint != null)
                {
                    Rigidbody2DCache.Add(joint.GetComponent<Rigidbody2D>());
                    ConnectedbodyCache.Add( joint.connectedBody);
                }
                else
                {
                    Rigidbody2DCache.Add(null);
                    ConnectedbodyCache.Add(null);
                }
            }
        }

        /// <summary>
        /// Every reason gets BeforePartDestruction and the BrokePart effect, but only Collision and
        /// Lava go on to destroy the part.
        /// </summary>
        private void destroyPartWithFx(Part.DestroyReason destroyReason)
		{
			part.Properties.SpecialPhysics.BeforePartDestruction(destroyReason);
			destroyFx(FxConfig.EffectType.BrokePart, transform.position);
            
			switch (destroyReason)
			{
			    case Part.DestroyReason.Collision:
			        {
			            startDestroy(destroyReason);
			        }
			        break;
			    case Part.DestroyReason.Lava:
			        {
			            // Joints are cut now so the part falls free during the delay.
			            // startDestroyWithDelay then shows the effect again and destroys it.
			            part.Connector.DestroyAllJoints();
			            StartCoroutine(startDestroyWithDelay(destroyReason, DELAY_BEFORE_DESTRUCTION));
			        }
			        break;
			}
		}
        private void makePartDisable()
        {
            // Takes effect once; after the flag is false, later calls do nothing.
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                part.Properties.SpecialPhysics.PartIsEnable = false;
                CarBlackBox.DeleteCollision(part.Id);
            }
        }


        #endregion

    private void startDestroy(Part.DestroyReason destroyReason)
        {
            if (partWasDestroyed)
                return;
            else
                partWasDestroyed = true;

            // Read before makePartDisable clears the flag, so Connector.PartWasBroken is called
            // only for parts that were enabled.
            bool wasEnableBeforeDestruction = part.Properties.SpecialPhysics.PartIsEnable;
            if (destroible.BrokenObjectPref != null)
            {
               
                destroible.BrokenObjectPref.SetActive(true);
                
                // Placed at the part's current pose under its parent, so the pieces appear where
                // the part was and stay active after this object is deactivated.
                destroible.BrokenObjectPref.transform.parent = transform.parent;
                destroible.BrokenObjectPref.transform.rotation = transform.rotation;
                destroible.BrokenObjectPref.transform.position =
                new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }

            instanseOtherBrokenObjects();
			if (part.Info.IsCabin && destroible.BrokenObjectPref != null)
			{
                CoreData.gameState = CoreData.GameState.pilotDown;
				var torso = destroible.BrokenObjectPref.transform.FindChild("torso");
				// Impulse is (torso up + random 1 to 5 on y + half the car speed) × 10. With up
				// (0,1), random 3 and speed (8,0), that gives (4,4) × 10 = (40,40).
				torso.GetComponent<Rigidbody2D>().AddForce((torso.transform.up + new Vector3(0,Random.Range(1f, 5f),0) + CarBlackBox.speedVector / 2) * 10, ForceMode2D.Impulse);
			}

            makePartDisable();
            // Deactivating the part stops its collision callbacks, and Unity's OnDisable then
            // unsubscribes it from all events.
            gameObject.SetActive(false);     


            part.Connector.DestroyAllJoints();
            if (wasEnableBeforeDestruction)
                Connector.PartWasBroken(part);
				
			part.Properties.SpecialPhysics.AfterPartDestruction(destroyReason);
        }

        private void instanseOtherBrokenObjects()
        {
            foreach (var obj in destroible.BrokenObjectsPref)
            {
                obj.SetActive(true);
                obj.transform.parent = transform.parent;
                obj.transform.rotation = transform.rotation;
                obj.transform.position =
                new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }
        }
        private void destroyFx(FxConfig.EffectType effectType, Vector3 position)
        {
            if(destroible.BangFxPref != null)
            {
                destroible.BangFxPref.Show(effectType, position);
            }
        }

        private void disableBrokenObjects()
        {
            if (destroible.BrokenObjectPref != null)
            {
                destroible.BrokenObjectPref.SetActive(false);
            }
            foreach (var obj in destroible.BrokenObjectsPref)
            {
                obj.SetActive(false);
            }
        }

        IEnumerator startDestroyWithDelay(Part.DestroyReason destroyReason, float delay)
		{
			yield return new WaitForSeconds(delay);
            // Checked again because a collision may already have destroyed the part during the
            // delay.
            if (!partWasDestroyed)
            {
                destroyFx(FxConfig.EffectType.BrokePart, transform.position);
                startDestroy(destroyReason);
            }
		}
	}
}

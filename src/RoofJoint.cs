/*
 * Breakable cabin roof. A collision at or above RoofHealth relative speed starts a coroutine that
 * waits CrackDelay seconds, then swaps the roof for its brokenObjects at the same position, plays
 * a crash sound and clears the shared EnableRoofJoint flag. SwitchRoof restores or hides the roof
 * directly.
 */
using UnityEngine;
using System.Collections;
using RC;

public class RoofJoint : MonoBehaviour
{

    public GameObject brokenObjects;


    [SerializeField]
    private float RoofHealth = 800;
    [SerializeField]
    private float CrackDelay = 0.1f;

    /// <summary>
    /// Shared by every roof; the property setter raises OnRoofStateChanged on each assignment, even
    /// when the value does not change.
    /// </summary>
    private static bool enableRoofJoint = false;
    public static bool EnableRoofJoint
    {
        get { return enableRoofJoint; }
        set
        {
            enableRoofJoint = value;
            if (OnRoofStateChanged != null) OnRoofStateChanged(value);
        }
    }

    public delegate void RoofStateAction(bool state);
    public static event RoofStateAction OnRoofStateChanged;


    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Example: with RoofHealth 800, an impact at 850 relative speed cracks the roof and one at
        // 799 does not.
        if (coll.relativeVelocity.magnitude >= RoofHealth)
        {
            StartCoroutine(IEChangeState());
        }
    }

    IEnumerator IEChangeState()
    {
        yield return new WaitForSeconds(CrackDelay);
        ChangeState(false);
    }

    public void ChangeState(bool state)
    {
        if (state)
        {
            brokenObjects.transform.position = this.transform.position;
            brokenObjects.SetActive(false);
            this.gameObject.SetActive(true);
        }
        else
        {
            brokenObjects.transform.position = this.transform.position;
            brokenObjects.SetActive(true);
            this.gameObject.SetActive(false);
            // The crash sound is skipped if one is already playing.
            if (!AudioManager.IsFxActive(AudioManager.ClipNameID.Part_crash))
            {
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash);
            }
            EnableRoofJoint = false;
        }
    }

    public void SwitchRoof(bool state)
    {
        // Writes the field directly, so unlike ChangeState no OnRoofStateChanged event is raised;
        // in both branches the broken pieces end up hidden.
        enableRoofJoint = state;
        if (state)
        {
            brokenObjects.transform.position = this.transform.position;
            brokenObjects.SetActive(false);
            this.gameObject.SetActive(true);
        }
        else
        {
            brokenObjects.transform.position = this.transform.position;
            brokenObjects.SetActive(false);
            this.gameObject.SetActive(false);
        }
    }
}

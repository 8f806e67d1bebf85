/*
 * Tracks the FixedJoint2D joints that tie one car part's Rigidbody2D to its neighbours, and
 * decides whether two parts may be joined or already are. CanConnectParts checks two things: the
 * requested side of this part and the facing side of the other part both have connectors, and no
 * joint links the two bodies in either direction. ConnectPart then adds the joint to this part's
 * GameObject and records it in both parts' lists, so either side can find it. IsNearParts reads
 * those same lists to tell whether two parts are currently joined.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.CarElement {
  [Serializable]
  public class Connector {
    [SerializeField]
    private Rigidbody2D partRigidbody;

    /// <summary>
    /// Holds the joints this part created and the joints other parts created toward it. Entries can
    /// turn into destroyed Unity objects, so readers test them for null.
    /// </summary>
    private List<FixedJoint2D> partJoints = new List<FixedJoint2D>();

    /// <summary>
    /// Both delegates start as empty lambdas, so they can be invoked without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public static Action<Part> PartWasBroken = part => { };

    public static Action<Part> JointWasBroken = part => { };

    public Rigidbody2D PartRigidbody {
      get {
        return partRigidbody;
      }
    }

    public List<FixedJoint2D> PartJoints {
      get {
        return partJoints;
      }
    }

    public void AddJoint(FixedJoint2D joint) {
      if (!partJoints.Contains(joint)) {
        partJoints.Add(joint);
      }
    }

    public bool IsNearSideParts(Part thisPart, Part otherPart) {
      // True when any pair of facing connectors exists on the two parts. Their positions and any
      // joints are not consulted.
      if ((thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
          (thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
          (thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
          (thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)) {
          return true;
			}

			return false;
		}

    public bool IsNearParts(Part thisPart, Part otherPart) {
      if ((thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
          (thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
          (thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
          (thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)) {
        foreach (FixedJoint2D joint in partJoints) {
          // Unity's overloaded == makes destroyed joints and bodies compare equal to null, so
          // these are skipped rather than matched.
          if (joint == null || joint.connectedBody == null || otherPart == null || otherPart.Connector == null || otherPart.Connector.PartRigidbody == null) {
            continue;
          }
          if (joint.connectedBody == otherPart.Connector.PartRigidbody) {
            return true;
          }
        }

        // The second pass looks for a joint in the other part's list whose connected body is this
        // part's rigidbody.
        foreach (FixedJoint2D joint in otherPart.Connector.PartJoints) {
          if (joint == null || joint.connectedBody == null || partRigidbody == null) {
            continue;
          }
          if (joint.connectedBody == partRigidbody) {
            return true;
          }
        }
      }

      return false;
    }

    public bool CanConnectParts(Part thisPart, Part otherPart, PartProperties.PartConnectorSide side) {
      if ((side == PartProperties.PartConnectorSide.Left && thisPart.Properties.Connectors.Left && otherPart.Properties.Connectors.Right) ||
          (side == PartProperties.PartConnectorSide.Bottom && thisPart.Properties.Connectors.Bottom && otherPart.Properties.Connectors.Top) ||
          (side == PartProperties.PartConnectorSide.Right && thisPart.Properties.Connectors.Right && otherPart.Properties.Connectors.Left) ||
          (side == PartProperties.PartConnectorSide.Top && thisPart.Properties.Connectors.Top && otherPart.Properties.Connectors.Bottom)) {
        foreach (FixedJoint2D joint in partJoints) {
          if (joint != null && joint.connectedBody == otherPart.Connector.PartRigidbody) {
            return false;
          }
        }

        foreach (FixedJoint2D joint in otherPart.Connector.PartJoints) {
          if (joint != null && joint.connectedBody == partRigidbody) {
            return false;
          }
        }

        return true;
      }

      return false;
    }

    public void ConnectPart(Part thisPart, Part otherPart) {
      FixedJoint2D pJoint = thisPart.gameObject.AddComponent<FixedJoint2D>();
      pJoint.autoConfigureConnectedAnchor = true;
      pJoint.frequency = RoverBuilder.Instance.JointStiffness;
      pJoint.dampingRatio = 1.0f;
      // Break force is the sum of both parts' BreakForce values scaled by 100; for example, 5 and
      // 3 give 800.
      pJoint.breakForce = (thisPart.Properties.BreakForce + otherPart.Properties.BreakForce) * 100;
      pJoint.connectedBody = otherPart.Connector.PartRigidbody;
      partJoints.Add(pJoint);
      // Registering the joint with the other part too lets that part's IsNearParts,
      // CanConnectParts and DestroyAllJoints see it. AddJoint ignores a repeat.
      otherPart.Connector.AddJoint(pJoint);
    }

    public void DestroyAllJoints() {
      foreach (FixedJoint2D joint in partJoints) {
        // Joints whose connected body is missing are skipped rather than destroyed.
        if (joint == null || joint.connectedBody == null) {
          continue;
        }

        UnityEngine.Object.Destroy(joint);
      }
    }
  }
}

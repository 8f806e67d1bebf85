// Stand-in for Unity's 2D joints (UnityEngine.Joint2D, AnchoredJoint2D, FixedJoint2D, HingeJoint2D, WheelJoint2D and the
// JointMotor2D, JointSuspension2D, JointAngleLimits2D structs): values only; with no dynamics a joint never breaks.
namespace UnityEngine
{
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }  // a property, so the stand-in's scene wiring leaves it null
        public bool enableCollision;
        public float breakForce = float.PositiveInfinity;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public bool autoConfigureConnectedAnchor = true;
    }

    public class FixedJoint2D : AnchoredJoint2D
    {
        public float frequency;
        public float dampingRatio;
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float frequency;
        public float dampingRatio;
        public float angle;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointAngleLimits2D limits;
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public bool useMotor;
        public JointMotor2D motor;
        public JointSuspension2D suspension = new JointSuspension2D { frequency = 2f, dampingRatio = 0.7f, angle = 90f };

        // Speed of the wheel relative to the body, in degrees per second.
        public float jointSpeed
        {
            get
            {
                var own = GetComponent<Rigidbody2D>();
                float a = own != null ? own.angularVelocity : 0f, b = connectedBody != null ? connectedBody.angularVelocity : 0f;
                return b - a;
            }
        }
    }
}

// Stand-in for Unity's Rigidbody2D (UnityEngine): a body that keeps its values. Forces change the stored velocities once
// (no integration, no gravity); position and MovePosition go straight to the transform.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;

        public Vector2 position
        {
            get { var p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 p) { position = p; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float k = (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass;
            velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            var f = transform.rotation * new Vector3(relativeForce.x, relativeForce.y, 0f);
            AddForce(new Vector2(f.x, f.y), mode);
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            var r = new Vector2(position.x - this.position.x, position.y - this.position.y);
            AddTorque(r.x * force.y - r.y * force.x, mode);
        }

        // Moment of inertia taken as the mass; angularVelocity is in degrees per second as in Unity.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            float k = (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass;
            angularVelocity += torque * k * Mathf.Rad2Deg;
        }
    }
}

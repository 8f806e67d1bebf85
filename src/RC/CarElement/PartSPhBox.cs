/*
 * When a mesh collider is assigned, Start marks it convex right after the base class's own Start
 * has run.
 */
using UnityEngine;


namespace RC.CarElement
{
    public class PartSPhBox : PartSpecialPhysics
    {
        [SerializeField] MeshCollider partMeshCollider;
        [SerializeField] PartSPrBox partSPrBox;

        protected override void Start()
        {
            base.Start();

            if (partMeshCollider != null)
            {
                partMeshCollider.convex = true;
            }
        }
    }
}

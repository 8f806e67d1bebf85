/*
 * Keeps a car part's data, its connector, an index and id, and the list of grid cells it covers.
 * It also holds one transform snapshot. SaveTransform copies the current transform into the
 * snapshot and UpdateTransform writes it back, so the pair undoes any movement made in between.
 * PartMatrixCell turns a cell's integer offsets by quarter turns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RC.DataModel;
using Random = UnityEngine.Random;


namespace RC.CarElement
{
    public class Part : MonoBehaviour
    {
        [SerializeField] private PartInfo info;
        [SerializeField] private PartProperties properties;
        [SerializeField] private Connector connector;

        private int partIndex;
        private int id;

        [SerializeField]
        public List<PartMatrixCell> PartMatrix = new List<PartMatrixCell>();

        private static Action<DestroyReason> OnAnyPartDestroy;
        public Action<DestroyReason> OnPartDestroy = (DestroyReason destroyReason) => { };
        /// <summary>
        /// The snapshot starts at zero position, identity rotation and unit scale. Calling
        /// UpdateTransform before any SaveTransform moves the part to the world origin with that
        /// pose.
        /// </summary>
        PartCheckPointData partTransformData = new PartCheckPointData(Vector3.zero, Quaternion.identity, Vector3.one);

        public PartInfo Info
        {
            get
            {
                return info;
            }
        }

        public PartProperties Properties
        {
            get
            {
                return properties;
            }
            set
            {
                properties = value;
            }
        }

        public Connector Connector
        {
            get
            {
                return connector;
            }
            set
            {
                connector = value;
            }
        }

        /// <summary>
        /// Position and rotation are stored in world space, but scale is stored as localScale.
        /// UpdateTransform assigns each value back to the same property it was read from.
        /// </summary>
        public void SaveTransform()
        {
            partTransformData.pos = this.transform.position;
            partTransformData.rot = this.transform.rotation;
            partTransformData.scale = this.transform.localScale;
        }

        public void UpdateTransform()
        {
            transform.position = partTransformData.pos;
            transform.rotation = partTransformData.rot;
            transform.localScale = partTransformData.scale;
        }


        public float PartSize
        {
            // This is a fixed value and is not read from the part's data.
            get { return 2.56f; }

        }

        public int PartIndex
        {
            get
            {
                return partIndex;
            }

            set
            {
                partIndex = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public class PartCheckPointData
        {
            public Vector3 pos;
            public Quaternion rot;
            public Vector3 scale;
            public Connector connector;

            public PartCheckPointData(Vector3 Pos, Quaternion Rot, Vector3 Scale)
            {
                pos = Pos;
                rot = Rot;
                scale = Scale;
            }
        }

        public enum DestroyReason
        {
            Collision,
            Lava
        }

        [Serializable]
        public class PartMatrixCell
        {
            public int Xoffset;
            public int Yoffset;
            [HideInInspector]
            public DataItem.PartSlot partSlot;

            public PartMatrixCell(int Xoffs, int Yoffs)
            {
                this.Xoffset = Xoffs;
                this.Yoffset = Yoffs;
            }
            /// <summary>
            /// The offsets come only from targetCell, never from this cell. targetCell is copied
            /// first, so the caller's cell is left unchanged.
            /// </summary>
            public PartMatrixCell GetCellByRotation(float rotation, PartMatrixCell targetCell)
            {
                PartMatrixCell cellOnRotatedIndex = new PartMatrixCell(targetCell.Xoffset, targetCell.Yoffset);
                // The count of quarter turns is rotation divided by 90 and truncated. For example,
                // 135 gives 1 and 180 gives 2. Any negative angle gives no turns, and angles above
                // 360 are not wrapped.
                int matrixReturnValue = (int)(rotation / 90.0f);

                for (int i = 0; i < matrixReturnValue; i++)
                {
                    rotateCell(cellOnRotatedIndex);
                }
                return cellOnRotatedIndex;
            }

            /// <summary>
            /// This maps (x, y) to (-y, x) in place. For example, (1, 0) becomes (0, 1) and then
            /// (-1, 0). Four calls bring a cell back to where it started.
            /// </summary>
            PartMatrixCell rotateCell(PartMatrixCell cell)
            {
                int x = cell.Xoffset;
                int y = cell.Yoffset;

                cell.Xoffset = (-y);
                cell.Yoffset = x;
                return cell;
            }
        }
    }

}

/*
 * Applies a configured list of forces and torques to this object's Rigidbody2D the first time a
 * head enters the area; later entries do nothing while isDone stays true.
 */
using System;
using UnityEngine;
using RC;

[RequireComponent(typeof(Rigidbody2D))]
public class TriggerAreaRigibody2DActions : TriggerAreaAction
{
	/// <summary>
	/// Not serialized, so it starts false on each load; other code can set it back to allow another
	/// run.
	/// </summary>
	[System.NonSerialized]
	public bool isDone = false;

    [SerializeField]
    private Action[] actions;
    private Rigidbody2D rigibody2D;

    private enum TypeOfACtion
    {
        AddForce,
        AddRelativeForce,
        AddForceAtPosition,
        AddTorque
    }

    [Serializable]
    struct Action
    {
        [SerializeField]
        public TypeOfACtion type;
        [SerializeField]
        public ForceMode2D foreMode;
        [SerializeField]
        public Vector2 force;
        [SerializeField]
        public Vector2 position;
        [SerializeField]
        public float torque;
    }

    void Start()
    {
        // RequireComponent ensures a Rigidbody2D exists to cache here.
        rigibody2D = GetComponent<Rigidbody2D>();
    }

    public override void OnTriggerAreaEnter(Head head)
    {
		if (this.isDone)
			return;
		this.isDone = true;
        foreach (var action in actions)
        {
            switch (action.type)
            {
                case TypeOfACtion.AddForce:
                    rigibody2D.AddForce(action.force, action.foreMode);
                    break;
                case TypeOfACtion.AddRelativeForce:
                    rigibody2D.AddRelativeForce(action.force, action.foreMode);
                    break;
                case TypeOfACtion.AddForceAtPosition:
                    rigibody2D.AddForceAtPosition(action.force, action.position, action.foreMode);
                    break;
                case TypeOfACtion.AddTorque:
                    rigibody2D.AddTorque(action.torque, action.foreMode);
                    break;
            }

        }
    }
}

/*
 * Serializable data holder that keeps gizmo drawing values, energy and its limits, mileage and
 * record figures, progress and several run flags, with levelParam created up front so a new
 * instance starts with one.
 */
using System;
using UnityEngine;
using RC.CarElement;
using RC.Level;

[Serializable]
public class CheckpointSettings {

    public float gizmoHeight;

    public float gizmoWidth;

    public Transform gizmoCenter;

    public Color gizmoColor;

    public int lastTimePointIndex;

    public float energy;

    public float energyLimit;

    public float energyRealLimit;

    public float mileage;

    public float totalDistanceTravelled;

    public float recordMileage;

    //для отображения лучшего результата на главном экране, который был в прошлой сессии
    public float oldRecordMileage;
    
    public float progress;

    public bool turboIsActivated;

    public bool anyPartWasBroken;

    public LevelParam levelParam = new LevelParam();

    public bool alreadyActiveVideo;   

    public bool cabinRoofIsAlive;

}

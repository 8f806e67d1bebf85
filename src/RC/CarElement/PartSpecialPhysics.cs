/*
 * Base behaviour for car parts with their own physics. The control handlers only record which
 * commands are held; FixedUpdate then runs the matching Special…Action on each physics step, while
 * Update runs the buff action each frame. Commands are accepted only after PartIsEnable has been
 * switched to true, which calls MakePartEnable. Switching it off clears every active flag and
 * moves the part and its children to layer 13. Subclasses override the empty Special hooks and can
 * call SpendFuel to drain level energy.
 */
using UnityEngine;

namespace RC.CarElement {
  public abstract class PartSpecialPhysics : MonoBehaviour {
    protected const float SpendFuelTime = 0.1f;
    protected const float EPSILON = 0.01f;

    [SerializeField]
    private Part part;

    protected float SpendFuelTimer;

    protected bool CanListenControlCommands;

    protected bool ActiveForward;
    protected bool ActiveBack;
    protected bool ActiveTurbo;
    protected bool ActiveBuff;
    protected bool ActiveJet;
    protected UI.CarController.BtnJetState jetState;

    private bool partIsEnable;
    public bool PartIsEnable {
      get {
        return partIsEnable;
      }

      set {
        // The hooks run only on a real change. Because the field starts false, setting false first
        // does nothing, and commands stay ignored until true is set.
        if (partIsEnable != value) {
          partIsEnable = value;
          if (partIsEnable) {
              MakePartEnable();
          } else {
              MakePartDisable();
          }
        }
      }
    }

    protected virtual void Awake() {
    }

    protected virtual void Start() {
    }

    protected virtual void Update() {
        if (ActiveBuff) {
            SpecialBuffAction();
        }
    }

    protected virtual void LateUpdate() {
    }

    protected virtual void FixedUpdate() {
        if (ActiveForward) {
            SpecialForwardAction();
        }

        if (ActiveBack) {
            SpecialBackAction();
        }

        if (ActiveTurbo) {
            SpecialTurboAction();
        }

        if (ActiveJet) {
            SpecialJetAction(jetState);
        }
    }

    protected virtual void OnDestroy() {
    }

    public virtual void ForwardMotionSpecialAction(bool isActive) {
      // While the part cannot listen, the flag is forced off instead of keeping a stale value.
      if (!CanListenControlCommands) {
        ActiveForward = false;
        return;
      }
      ActiveForward = isActive;
    }

    public virtual void BackMotionSpecialAction(bool isActive) {
      if (!CanListenControlCommands) {
        ActiveBack = false;
        return;
      }
      ActiveBack = isActive;
    }

    public virtual void TurboMotionSpecialAction(bool isActive) {
      if (!CanListenControlCommands) {
        ActiveTurbo = false;
        return;
      }
      ActiveTurbo = isActive;
    }

    public virtual void JetMotionSpecialAction(bool isActive, UI.CarController.BtnJetState jetState) {
      if (!CanListenControlCommands) {
        ActiveJet = false;
        return;
      }
      // The jet state is stored so that FixedUpdate can pass it to SpecialJetAction on each step
      // while the flag stays on.
      this.jetState = jetState;
      ActiveJet = isActive;
    }

    protected virtual void MakePartEnable() {
      CanListenControlCommands = true;
      ActiveBuff = true;
    }

    protected virtual void MakePartDisable() {
      CanListenControlCommands = false;
      ActiveTurbo = false;
      ActiveBack = false;
      ActiveForward = false;
      ActiveJet = false;
      ActiveBuff = false;

      gameObject.layer = 13;

      // Enumerating a Transform visits only its direct children, so deeper descendants keep their
      // layer.
      foreach(Transform t in transform) { // внутренние объекты (пневмо механика)
        t.gameObject.layer = 13;
      }
    }

    protected virtual void SpendFuel(float consumption = 0f) {
      // Energy is deducted on the first call after the timer reaches 0.1 s, and that call adds no
      // time. With a delta of 0.03 s, four calls bring the timer to 0.12 and the fifth deducts and
      // resets, so consumption is charged per tick rather than per second.
      if (SpendFuelTimer >= SpendFuelTime) {
        CoreData.CurrentLevel.energy -= consumption;
        SpendFuelTimer = 0.0f;
      }
      else {
        SpendFuelTimer += Time.deltaTime;
      }
    }

    protected virtual void SpecialForwardAction() {
    }

    protected virtual void SpecialBackAction() {
    }

    protected virtual void SpecialTurboAction() {
    }

    protected virtual void SpecialJetAction() {
    }

    protected virtual void SpecialJetAction(UI.CarController.BtnJetState jetState) {
    }

    protected virtual void SpecialBuffAction() {
    }

    public virtual void BeforePartDestruction(Part.DestroyReason destroyReason) {
    }

    public virtual void AfterPartDestruction(Part.DestroyReason destroyReason) {
    }
  }
}

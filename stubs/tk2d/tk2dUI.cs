// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIScrollableArea, tk2dUIMask): a button raises its events when tapped
// (SimulateTap, used by tests) or pressed and let go (SimulateDown/SimulateUp: `tap`, `drag`, `hold`); a scrollable
// area keeps Value/lengths, moves its content and raises OnScroll.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick, OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

    // SendMessage callbacks: methods called by name on the target (a property, so the engine does not make it a child).
    public GameObject sendMessageTarget { get; set; }
    public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "",
        SendMessageOnClickMethodName = "", SendMessageOnReleaseMethodName = "";

    bool isPressed;
    // tk2d gives a tk2dUITouch here; that type is compiled with the game (src/tk2dUITouch.cs), which this assembly
    // cannot see, so the touch is Unity's Touch with the same phase/position/fingerId members.
    Touch touch;

    public bool IsPressed { get { return isPressed; } }
    public Touch Touch { get { return touch; } }

    // Stand-in API: one tap on the item (a press and release on it): OnDown, OnRelease, OnUp, OnClick, each with its
    // UIItem variant and SendMessage callback. An item that is disabled or inactive does nothing.
    public void SimulateTap()
    {
        SimulateDown();
        SimulateUp(true);
    }

    // Stand-in API: a finger goes down on the item (OnDown) and stays until SimulateUp lifts it (OnRelease, OnUp, and
    // OnClick when it is lifted on the item).
    public void SimulateDown()
    {
        if (!isActiveAndEnabled) return;
        var p = transform.position;
        touch = new Touch { fingerId = 9999, position = new Vector2(p.x, p.y), phase = TouchPhase.Began };
        isPressed = true;
        Raise(OnDown, OnDownUIItem, SendMessageOnDownMethodName);
    }

    public void SimulateUp(bool onItem)
    {
        if (!isPressed) return;
        touch.phase = TouchPhase.Ended;
        isPressed = false;
        Raise(OnRelease, OnReleaseUIItem, SendMessageOnReleaseMethodName);
        Raise(OnUp, OnUpUIItem, SendMessageOnUpMethodName);
        if (onItem) Raise(OnClick, OnClickUIItem, SendMessageOnClickMethodName);
    }

    void Raise(Action a, Action<tk2dUIItem> withItem, string method)
    {
        if (a != null) a();
        if (withItem != null) withItem(this);
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
            sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;

    public event Action<tk2dUIScrollableArea> OnScroll;

    [SerializeField] float contentLength = 1f, visibleAreaLength = 1f;
    float value;

    // The scene gives the area its content object; one made here when there is none.
    void Awake()
    {
        if (contentContainer != null) return;
        contentContainer = new GameObject("Content");
        contentContainer.transform.SetParent(transform, false);
    }

    // 0..1 along the scrollable part; a change moves the content and raises OnScroll.
    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.value) return;
            this.value = v;
            PlaceContent();
            if (OnScroll != null) OnScroll(this);
        }
    }

    public float ContentLength { get { return contentLength; } set { contentLength = value; PlaceContent(); } }
    public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; PlaceContent(); } }

    // X: the content moves left as Value grows; Y: it moves up.
    void PlaceContent()
    {
        if (contentContainer == null) return;
        float offset = value * Mathf.Max(0f, contentLength - visibleAreaLength);
        var t = contentContainer.transform;
        var p = t.localPosition;
        t.localPosition = scrollAxes == Axes.XAxis ? new Vector3(-offset, p.y, p.z) : new Vector3(p.x, offset, p.z);
    }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1f, 1f);

    public void Build() { }
}

/*
 * Forwards the tk2dUIItem's down, up and click events to the three inspector-assigned UnityEvents
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomizerAction : MonoBehaviour {
    [SerializeField]
    private UnityEvent onDown;

    [SerializeField]
    private UnityEvent onUp;

    [SerializeField]
    private UnityEvent onClick;
    
    private tk2dUIItem item;

    void Awake()
    {
        item = GetComponent<tk2dUIItem>();
    }

    void OnEnable(){
        item.OnDown += onDown.Invoke;
        item.OnUp += onUp.Invoke;
        item.OnClick += onClick.Invoke;
    }

    void OnDisable()
    {
        // Method-group delegates for the same Invoke compare equal, so these removals detach the
        // handlers added in OnEnable.
        item.OnDown -= onDown.Invoke;
        item.OnUp -= onUp.Invoke;
        item.OnClick -= onClick.Invoke;
    }
}

/*
 * Relays trigger events from colliders that carry a Head component: on entry and exit it calls
 * each configured action in array order, then the matching inspector event. Other colliders are
 * ignored.
 */
using UnityEngine;
using RC;

[RequireComponent(typeof(Collider2D))]
public class TriggerArea : MonoBehaviour
{
    [SerializeField]
    private TriggerAreaAction[] actions;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onTriggerEnter;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onTriggerExit;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // GetComponent looks only on the collider's own object, so a Head on a parent does not
        // count.
        Head head = other.GetComponent<Head>();

        if (head == null)
        {
            return;
        }

        foreach (var action in actions)
        {
            action.OnTriggerAreaEnter(head);
        }

        onTriggerEnter.Invoke();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Head head = other.GetComponent<Head>();

        if (head == null)
        {
            return;
        }

        foreach (var action in actions)
        {
            action.OnTriggerAreaExit(head);
        }

        onTriggerExit.Invoke();
    }
}

using UnityEngine;
using RC;

/// <summary>
/// Base for zone actions. The methods are empty, not abstract, so subclasses override only what
/// they need.
/// </summary>
public class TriggerAreaAction : MonoBehaviour
{
    public virtual void OnTriggerAreaEnter(Head head)
    {
        //block for child.
    }

    public virtual void OnTriggerAreaExit(Head head)
    {
        //block for child.
    }
}

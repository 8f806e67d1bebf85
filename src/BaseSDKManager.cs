using UnityEngine;

// The single running instance behind an SDK or service; InitWasSuccess tells it is ready.
public abstract class BaseSDKManager : MonoBehaviour
{
	public bool InitWasSuccess { get; protected set; }
}

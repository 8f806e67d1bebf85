using UnityEngine;

// A scene component that starts one SDK: Init creates its manager once.
public abstract class BaseSDK : MonoBehaviour
{
	protected bool WasInit { get; set; }

	public abstract void Init();
}

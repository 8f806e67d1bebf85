using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// Opens and closes a splash or plane through the DOE animations wired to OnOpen and OnClose.
// Open activates the object itself; Close deactivates it when the closing animations end.
// OnComplete is raised when an opening or closing ends (a frame later when nothing plays).
public class DOEOpeningClosing : DOEExecutorComponent
{
	[SerializeField]
	UnityEvent OnOpen = new UnityEvent();
	[SerializeField]
	UnityEvent OnClose = new UnityEvent();

	bool isClosing;
	Coroutine pending;

	public void Open()
	{
		isClosing = false;
		gameObject.SetActive(true);
		run(OnOpen);
	}

	public void Close()
	{
		isClosing = true;
		run(OnClose);
	}

	// Brings the running opening or closing to its end at once.
	public void Complete()
	{
		completeTargets(isClosing ? OnClose : OnOpen);
		if (pending != null)
		{
			StopCoroutine(pending);
			finish();
		}
	}

	public void CompleteOpen()
	{
		Open();
		Complete();
	}

	public override void DOEStoped(DOEExecutable executable)
	{
		// The last closing animation hides the object before OnComplete, so a handler may open it again.
		if (isClosing && countOfPlayingDOECache == 1)
			gameObject.SetActive(false);
		base.DOEStoped(executable);
	}

	void run(UnityEvent e)
	{
		if (pending != null)
			StopCoroutine(pending);
		pending = null;
		if (!gameObject.activeInHierarchy)
		{
			finish();
			return;
		}
		if (e.GetPersistentEventCount() > 0)
			execut(e);
		// Nothing reported a start (no animations, or none that report): end on the next frame.
		if (countOfPlayingDOECache == 0 && gameObject.activeInHierarchy)
			pending = StartCoroutine(finishNextFrame());
	}

	IEnumerator finishNextFrame()
	{
		yield return null;
		finish();
	}

	void finish()
	{
		pending = null;
		if (isClosing)
			gameObject.SetActive(false);
		if (OnComplete != null)
			OnComplete();
	}

	void completeTargets(UnityEvent e)
	{
		for (int i = 0; i < e.GetPersistentEventCount(); i++)
		{
			var animation = e.GetPersistentTarget(i) as DOEAnimation;
			if (animation != null)
				animation.DOEComplete();
		}
	}
}

/*
 * Tracks one executable's run and reports its start and stop to the manager handed over through
 * Source. TryRun takes that Source, tells the manager, and starts a coroutine on the executable
 * that waits Duration() seconds before calling FinishPlayDOE. FinishPlayDOE calls ComplateTween
 * and then DOEStoped. TryRunLoop is separate: it calls a rewind action after each wait until its
 * counter reaches zero.
 */
using System.Collections;
using UnityEngine;

public class DOEControllerOfAnimationProcess<T> where T : MonoBehaviour, DOEExecutable
{
	/// <summary>
	/// Both delegates must be set before TryRun, which invokes them without null checks.
	/// </summary>
	public DG.Tweening.Core.DOGetter<float> Duration;
	public System.Action ComplateTween;
	public int CountOfLoop = 0;

	T executable;
	DOEAbstractManager manager;
	Coroutine coroutine;
	float startCoroutine;
	bool isPlaying = false, isLooping = false;

	public bool IsPlaying { get { return isPlaying; } }
	public bool IsLooping { get { return isLooping; } }

	public DOEControllerOfAnimationProcess(T executable)
	{
		this.executable = executable;
	}

	public bool TryRun()
	{
		// Coroutines cannot start on an inactive object, so the run is completed at once and
		// refused.
		if (!executable.gameObject.activeInHierarchy)
		{
			ComplateTween();
			return false;
		}

		var previous = manager;
		// An old manager that is not the new Source is told through ManagerOfDOEExecutableChanged,
		// which the managers in these files treat as a stop.
		if (manager != executable.Source && manager != null)
			manager.ManagerOfDOEExecutableChanged(executable);
		manager = executable.Source;
		// Clearing Source means each hand-over is used once; a later run with no new Source ends
		// up with a null manager.
		executable.Source = null;
		// A second run while one is already playing restarts the wait without calling DOEStarted
		// again on the same manager, so each manager counts one start for each stop.
		if (isPlaying)
		{
			if (manager != previous && manager != null)
				manager.DOEStarted(executable);
			if (coroutine != null)
				executable.StopCoroutine(coroutine);
			// A repeated run starts the wait again from the full Duration().
			coroutine = executable.StartCoroutine(onComplateCoroutine(Duration()));
			return true;
		}

		isPlaying = true;
		if (manager != null)
			manager.DOEStarted(executable);
		coroutine = executable.StartCoroutine(onComplateCoroutine(Duration()));
		return true;
	}

	public bool TryRunLoop(float duration, int countOfLoop, System.Action rewind)
	{
		// A count of zero is refused. A negative count is never decremented, so that loop runs
		// until FinishLoop sets CountOfLoop to 0.
		if (!executable.gameObject.activeInHierarchy || IsLooping || countOfLoop == 0)
			return false;

		CountOfLoop = countOfLoop;
		executable.StartCoroutine(loopWithCounterCoroutine(duration, rewind));
		return true;
	}

	public void FinishLoop()
	{
		CountOfLoop = 0;
	}

	public void FinishPlayDOE()
	{
		var localManager = manager;

		// State is cleared before the callbacks, so code called from ComplateTween or DOEStoped
		// sees the controller as idle.
		manager = null;
		coroutine = null;
		isPlaying = false;
		ComplateTween();
		if (localManager != null)
			localManager.DOEStoped(executable);
	}

	public void ForceStop()
	{
		if (coroutine == null)
			return;
		executable.StopCoroutine(coroutine);
		coroutine = null;
	}

	public void Reverse()
	{
		ForceStop();
		// Waits only for the time elapsed since the last coroutine started; started at 10.0 s and
		// reversed at 10.4 s, it finishes after 0.4 s.
		coroutine = executable.StartCoroutine(onComplateCoroutine(Time.time - startCoroutine));
	}

	IEnumerator onComplateCoroutine(float seconds)
	{
		startCoroutine = Time.time;
		yield return new WaitForSeconds(seconds);
		FinishPlayDOE();
	}

	IEnumerator loopWithCounterCoroutine(float seconds,System.Action rewind)
	{
		isLooping = true;
		while (CountOfLoop != 0)
		{
			// Rewind runs after each wait; only a positive counter counts down, e.g. 3 gives three
			// rewinds.
			yield return new WaitForSeconds(seconds);
			rewind();
			if (CountOfLoop > 0)
				CountOfLoop--;
		}
		isLooping = false;
	}
}

/*
 * Counts how many DOE executables managed by this component are currently playing, and raises
 * OnComplete when that count falls back to zero. execut sets itself as the Source of each
 * executable target of an event before invoking it, so those targets report DOEStarted and
 * DOEStoped here. Subclasses start runs through execut and listen on OnComplete.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class DOEExecutorComponent : MonoBehaviour, DOEAbstractManager, DOEExecutable {
	public Action OnComplete = () => {};

	DOEAbstractManager sourceCache;
	public DOEAbstractManager Source {
		get { return sourceCache; }
		set { sourceCache = value; }
	}

	protected int countOfPlayingDOECache;
	public virtual int CountOfPlayingDOE {
		get {
			return countOfPlayingDOECache;
		}
	}

	public virtual bool IsPlaying{
		get{
			return countOfPlayingDOECache > 0;
		}
	}

	public virtual void DOEStarted(DOEExecutable executable){
		countOfPlayingDOECache++;
	}

	public virtual void DOEStoped(DOEExecutable executable){
		// An extra stop is logged and the count is clamped to zero, without raising OnComplete.
		if(countOfPlayingDOECache <= 0) {
			Debug.LogError("CountOfPlayingDOE is less than or equal to 0. Manager["+this+"], DOTweenExtended[ "+executable+" ]");
			countOfPlayingDOECache = 0;
		} else {
			countOfPlayingDOECache--;
			if(countOfPlayingDOECache == 0 && OnComplete != null) {
				OnComplete();
			}
		}
	}

	public virtual void ManagerOfDOEExecutableChanged(DOEExecutable executable){
		DOEStoped(executable);
	}

	protected void execut (UnityEvent e) {
		// Only inspector-assigned listeners are counted here. With none, nothing will ever report
		// a stop, so completion is signalled at once.
		if(e.GetPersistentEventCount() == 0 && OnComplete != null) {
			OnComplete();
			return;
		}
		for(var i = 0; i < e.GetPersistentEventCount(); ++i){
			var doee = (e.GetPersistentTarget(i) as DOEExecutable);

			if(doee != null){
				doee.Source = this;
			}
		}

		e.Invoke();
	}

	protected void execut (Action e) {
		var actions = e.GetInvocationList();
		foreach(var action in actions) {
			var doee = (action.Target as DOEExecutable);
			
			if (doee != null){
				doee.Source = this;
			}
		}
	}
}

/*
 * Acts as a manager that counts running executables and reports itself upward as a single
 * executable. The first start takes the pending Source as its own manager and reports DOEStarted
 * to it. The last stop reports DOEStoped and raises OnComplete. The execut helpers set this object
 * as Source on DOEAnimation targets so their runs report here.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class DOEExecutor : DOEAbstractManager,DOEExecutable
{
    DOEAbstractManager manager;
    DOEAbstractManager sourceCache;
    protected int countOfPlayingDOECache = 0;

    public System.Action OnComplete = () => { };

	public DOEExecutor()
	{
		
	}

    public DOEAbstractManager Source
    {
        get { return sourceCache; }
        set
        {
            sourceCache = value;
        }
    }

    public virtual int CountOfPlayingDOE { get { return countOfPlayingDOECache; } }
    public virtual bool IsPlaying { get { return countOfPlayingDOECache > 0; } }

    public virtual void DOEStarted(DOEExecutable executable)
    {
        // Only the first start picks a manager: it takes and clears sourceCache, and tells any
        // previous, different manager that it was replaced.
        if (countOfPlayingDOECache == 0)
        {
            if (manager != sourceCache && manager != null)
                manager.ManagerOfDOEExecutableChanged(this);
            manager = sourceCache;
            sourceCache = null;
            if (manager != null)
                manager.DOEStarted(this);
        }
        countOfPlayingDOECache++;
    }

    public virtual void DOEStoped(DOEExecutable executable)
    {
        // A stop with nothing running is logged, clamped to zero and ignored.
        if (countOfPlayingDOECache <= 0)
        {
            Debug.LogError("CountOfPlayingDOE is less than or equal to 0. Manager[" + this + "], DOTweenExtended[ " + executable + " ]");
            countOfPlayingDOECache = 0;
            return;
        }

        countOfPlayingDOECache--;
        if (countOfPlayingDOECache == 0)
        {
            // The parent is cleared before it is told, so a new start during that call chooses a
            // manager afresh.
            var parent = manager;
            manager = null;
            if (parent != null)
                parent.DOEStoped(this);
            // Runs after the parent is told, once the count is back at zero.
            OnComplete();
        }
    }

    public virtual void ManagerOfDOEExecutableChanged(DOEExecutable executable)
    {
        // Losing an executable to another manager is counted as that executable stopping.
        DOEStoped(executable);
    }

    protected void execut(UnityEvent e)
    {
        // Only persistent listeners set in the Inspector are checked; listeners added with
        // AddListener are not tagged.
        for (int i = 0; i < e.GetPersistentEventCount(); i++)
        {
            var executable = e.GetPersistentTarget(i) as DOEAnimation;
            if (executable != null)
                executable.Source = this;
        }
        // Sources are set before Invoke, so every tagged DOEAnimation's run reports to this
        // executor.
        e.Invoke();
    }

    protected void execut(System.Action e)
    {
        var invokeList = e.GetInvocationList();
        foreach (var target in invokeList)
        {
            var executable = target.Target as DOEAnimation;
            if (executable != null)
                executable.Source = this;
        }
    }
}

/*
 * Runs a group of DOEAnimation components under its GameObject as one unit and reports it upward
 * as a single executable. Awake collects the children with Find(id). Play and restart set this
 * object as each child's Source, so the children report here. A start count decides when to report
 * DOEStarted and DOEStoped to this object's own manager and when to raise OnComplete. The ById
 * methods forward an action to another DOEHierarchyManager on the same GameObject, chosen by its
 * id.
 */
using DOE;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public class DOEHierarchyManager : MonoBehaviour, DOEAbstractManager, DOEExecutable
{
    /// <summary>
    /// Replaced in Awake by the result of Find(id), so any value set in the Inspector is
    /// overwritten at runtime.
    /// </summary>
    [SerializeField]
    DOEAnimation[] children;

    public string id;

    DOEAbstractManager manager;
    DOEAbstractManager sourceCache;
    int countOfPlayingDOECache = 0;

    public System.Action OnComplete = () => { };

    public DOEAbstractManager Source
    {
        get { return sourceCache; }
        set
        {
            sourceCache = value;
        }
    }
    public int CpuntOfDOETweens { get { return children.Length; } }
    public int CountOfPlayingDOE { get { return countOfPlayingDOECache; } }
	public bool IsPlaying { get { return countOfPlayingDOECache > 0; } }

    #region Unity

    void Awake()
    {
        // Collects the children at Awake only; DOEAnimation components added later are not
        // included.
        children = Find(id);
    }

    #endregion

    #region DOEManager

    public void DOEStarted(DOEExecutable executable)
    {
        if (countOfPlayingDOECache == 0)
        {
            // Only the first start picks a manager: it takes and clears sourceCache, and tells a
            // previous, different manager that it was replaced.
            if (manager != sourceCache && manager != null)
                manager.ManagerOfDOEExecutableChanged(this);
            manager = sourceCache;
            sourceCache = null;
            if (manager != null)
                manager.DOEStarted(this);
        }
        countOfPlayingDOECache++;
    }

    public void DOEStoped(DOEExecutable executable)
    {
		if (countOfPlayingDOECache <= 0)
		{
			Debug.LogError("CountOfPlayingDOE is less than or equal to 0. Manager[" + this + "], DOTweenExtended[" + "#" + executable.ToString() + "]");
			countOfPlayingDOECache = 0;
			return;
		}
        countOfPlayingDOECache--;
        // Here OnComplete runs before the manager is told, and the manager field is not cleared.
        if (countOfPlayingDOECache == 0)
        {
            OnComplete();
            if (manager != null)
                manager.DOEStoped(this);
        }

    }

    public void ManagerOfDOEExecutableChanged(DOEExecutable executable)
    {
        DOEStoped(executable);
    }

    #endregion

    public void DOEPlay()
    {
        foreach (var item in children)
        {
            item.Source = this;
            item.DOEPlay();
        }
    }

    public void DOERestart()
    {
        foreach (var item in children)
        {
            item.Source = this;
            item.DOERestart();
        }
    }

    public void DOEPause()
    {
        foreach (var item in children)
        {
            item.DOETogglePause();
        }
    }

    public void DOETogglePause()
    {
        foreach (var item in children)
        {
            item.DOETogglePause();
        }
    }

    public void DOERewind()
    {
        foreach (DOEAnimation item in children)
        {
            item.DOERewind();
        }
    }

    public void DOEPlayById(string id)
    {
        // The lambda parameter is the matching DOEHierarchyManager, not this object's manager
        // field.
        applyToDOETweenById(id, (manager) => { manager.DOEPlay(); });
    }


    public void DOERestartById(string id)
    {
        applyToDOETweenById(id, (manager) => { manager.DOERestart(); });
    }

    public void DOEPauseById(string id)
    {
        applyToDOETweenById(id, (manager) => { manager.DOEPause(); });
    }

    public void DOETogglePauseById(string id)
    {
        applyToDOETweenById(id, (manager) => { manager.DOETogglePause(); });
    }

    public void DOERewindById(string id)
    {
        applyToDOETweenById(id, (manager) => { manager.DOERewind(); });
    }

    public string TweensToString()
    {
        var str = new StringBuilder();
        foreach (var item in children)
        {
            // One line per child, in the order stored in children.
            str.Append(item.ToString()).Append(System.Environment.NewLine);
        }
        return str.ToString();
    }

    public DOEAnimation[] Find(string id)
    {
        var _children = base.gameObject.GetComponentsInChildren<DOEAnimation>();
        // A null or empty id keeps every DOEAnimation on this object and its descendants, and also
        // stores them in children.
        if (id == null || id.Equals(string.Empty))
        {
            children = _children;
        }
        else
        {
            _children = _children.Where((tween) => { return tween.id == this.id; }).ToArray();
        }
        return _children;
    }

    void applyToDOETweenById(string id, System.Action<DOEHierarchyManager> f)
    {
        // Only components on this same GameObject are searched; the first one whose id equals the
        // argument gets the action, and any later matches are skipped.
        foreach (var manager in gameObject.GetComponents<DOEHierarchyManager>())
        {
            if (manager.id.Equals(id))
            {
                f(manager);
                return;
            }
        }
    }
}

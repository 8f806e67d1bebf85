/*
 * Fades the alpha of every tk2d sprite and text mesh under this object as one group. On a first
 * Awake it adds a DOEAnimation to each, sets them all up as Fade tweens with the shared id,
 * duration, end value and isFrom, then builds and completes each tween. The play methods set this
 * component as each child's Source, so the children report starts and stops here. That count is
 * passed on to this object's own source manager.
 */
using DOE;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class DOEFade : MonoBehaviour, DOEAbstractManager, DOEExecutable
{

    [SerializeField]
    string id;

    [SerializeField]
    float endValue;

    [SerializeField]
    float duration;

    [SerializeField]
    [HideInInspector]
    List<DOEAnimation> tweens = new List<DOEAnimation>();

    /// <summary>
    /// Serialized with tweens, allSprite and allText, so an instance saved with this false keeps
    /// its stored components and skips generation.
    /// </summary>
    [SerializeField]
    [HideInInspector]bool needInitializ = true;
    DOEAbstractManager manager;

    [SerializeField]
    [HideInInspector]
    tk2dBaseSprite[] allSprite;
    [SerializeField]
    [HideInInspector]
    tk2dTextMesh[] allText;

    [SerializeField]
    bool isFrom;

    DOEAbstractManager source;
    public DOEAbstractManager Source
    {
        get { return source; }
        set
        {
            source = value;
        }
    }

    /// <summary>
    /// Number of child animations currently running; IsPlaying is true while it is above zero.
    /// </summary>
    int countOfPlayingDOECache = 0;
    public int CountOfPlayingDOE { get { return countOfPlayingDOECache; } }
	public bool IsPlaying { get { return countOfPlayingDOECache > 0; } }

    #region Unity

    void Awake()
    {
		if (needInitializ)
        {
			needInitializ = false;
			generatDOTweens();
		}
    }

    #endregion

    #region DOE

    public void DOERestart()
    {
        foreach (var item in tweens)
        {
            // Source is set before each call so that child's run reports to this DOEFade.
            item.Source = this;
            item.DOERestart();
        }
    }

    public void DOERestartOrFlip()
    {
        foreach (var item in tweens)
        {
            item.Source = this;
            item.DOERestartOrFlip();
        }
    }

    public void DOEPlayBackwards()
    {
        foreach (var item in tweens)
        {
            item.Source = this;
            item.DOEPlayBackwards();
        }
    }

    public void DOERewind()
    {
        // Rewind and complete do not set Source; they change the children's state only.
        foreach (var item in tweens)
        {
            item.DOERewind();
        }
    }

    public void DOEComplete()
    {
        foreach (var item in tweens)
        {
            item.DOEComplete();
        }
    }

    #endregion

    /// <summary>
    /// Writes alpha straight to the stored sprites and texts without tweens; only objects found
    /// when the components were generated are affected.
    /// </summary>
    public void DOESet(float alpha)
    {
        foreach (var item in allSprite)
        {
            var color = item.color;
            color.a = alpha;
            item.color = color;
        }
        foreach (var item in allText)
        {
            var color = item.color;
            color.a = alpha;
            item.color = color;
        }
    }

    #region DOEAbstractManager

    public void DOEStarted(DOEExecutable executable)
    {
        // The first start adopts source as manager only when source is set; source is kept rather
        // than cleared.
        if (countOfPlayingDOECache == 0 && source != null)
        {
            manager = source;
            manager.DOEStarted(this);
        }
        countOfPlayingDOECache++;
    }

    public void DOEStoped(DOEExecutable executable)
    {
        // A stop with nothing running is clamped to zero without a log.
        if (countOfPlayingDOECache <= 0)
        {
            countOfPlayingDOECache = 0;
            return;
        }

        countOfPlayingDOECache--;
        // The manager field stays set after this stop and is replaced only by a later first start
        // that has a source.
        if (countOfPlayingDOECache == 0 && manager != null)
            manager.DOEStoped(this);
    }

    public void ManagerOfDOEExecutableChanged(DOEExecutable executable)
    {
        DOEStoped(executable);
    }

    #endregion

    void generatDOTweens()
    {
        // GetComponentsInChildren also finds components on this object, and by default skips
        // inactive children.
        allSprite = GetComponentsInChildren<tk2dBaseSprite>();
        foreach (var item in allSprite)
        {
            var tween = item.gameObject.AddComponent<DOEAnimation>();
            tween.target = item;
            tweens.Add(tween);
        }
        allText = GetComponentsInChildren<tk2dTextMesh>();
        foreach (var item in allText)
        {
            var tween = item.gameObject.AddComponent<DOEAnimation>();
            tween.target = item;
            tweens.Add(tween);
        }

        // Every generated DOEAnimation gets the same settings. autoKill off keeps each tween alive
        // for replays.
        foreach (DOEAnimation doeAnimation in tweens)
        {
            doeAnimation.animationType = DOTweenAnimationType.Fade;
            doeAnimation.id = id;
            doeAnimation.duration = duration;
            doeAnimation.endValueFloat = endValue;
            doeAnimation.isFrom = isFrom;
            doeAnimation.autoPlay = false;
            doeAnimation.autoKill = false;
            doeAnimation.CreateTween();
            // Completing right after creation leaves each target at the tween's end state until it
            // is played.
            doeAnimation.DOEComplete();
        }
    }
}

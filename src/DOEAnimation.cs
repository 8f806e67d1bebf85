/*
 * Extends DOTween's animation component so that UI events and scripts can drive a tween through
 * named commands. Some commands act only on this component, others on sibling DOEAnimation
 * components on the same GameObject, either all of them or those with a matching id. Each
 * component builds one DOEControllerOfAnimationProcess, in Awake or on first access to the
 * controller, and gives it a duration source and a finishing callback. Play, restart and loop
 * commands go through the controller, which can refuse them, and flips reverse the tween and the
 * controller together. The All and ById commands pass this component's Source manager on to the
 * components they act on. Delayed commands run as coroutines on this component.
 */
using System;
using System.Collections;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("DOE/DOEAnimation")]
public class DOEAnimation : DOTweenAnimation, DOEExecutable
{
    /// <summary>
    /// Applied once, in init, right after the tween is first created; hidden from the Inspector and
    /// set only from code.
    /// </summary>
    [HideInInspector]
    public TypesOfActions ActionAfterCreation;

    /// <summary>
    /// Assigned only inside init through the controller property; all other code reads it through
    /// that property.
    /// </summary>
    private DOEControllerOfAnimationProcess<DOEAnimation> controllerCahce;
    private DOEAnimation[] otherTweens;
    /// <summary>
    /// Backing field of Source; the ById helpers take it from here, clear it, and hand it to the
    /// component they act on.
    /// </summary>
    private DOEAbstractManager sourceCache;
    /// <summary>
    /// Set before init does any work, so init runs at most once per component even when OnEnable
    /// calls Awake again.
    /// </summary>
    private bool hasAlreadyInitialized;

    /// <summary>
    /// Reading this before Awake runs init first. init creates the controller before either of its
    /// early returns, so later reads get that same controller.
    /// </summary>
    private DOEControllerOfAnimationProcess<DOEAnimation> controller
    {
        get
        {
            if (controllerCahce == null)
                init();
            return controllerCahce;
        }
        set { controllerCahce = value; }
    }

    public DOEAbstractManager Source
    {
        get { return sourceCache; }
        set { sourceCache = value; }
    }

    protected virtual void Awake()
    {
        init();
    }

    /// <summary>
    /// Calls Awake only while no tween exists. After the first run init returns at once, so a
    /// component whose tween was never created (inactive or invalid) stays without one until tryRun
    /// builds it.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (tween == null)
            Awake();
    }

    /// <summary>
    /// Reading the controller here can run init if Awake never ran. A playing controller is told
    /// playback finished and then stopped, so a disabled component is not left marked as playing.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (controller.IsPlaying)
        {
            controller.FinishPlayDOE();
            controller.ForceStop();
        }
    }

    /// <summary>
    /// The coroutine runs on this MonoBehaviour, so disabling the GameObject stops it before the
    /// play step.
    /// </summary>
    public void DOESleepAndPlay(float seconds)
    {
        StartCoroutine(sleepAndPlayCoroutine(seconds));
    }

    /// <summary>
    /// First completes every DOEAnimation wired as a persistent listener of onStart or onPlay, when
    /// those events are enabled, then jumps this tween to the end of the direction it is moving in.
    /// </summary>
    public void DOEComplete()
    {
        if (hasOnStart)
            complateTarget(onStart);
        if (hasOnPlay)
            complateTarget(onPlay);

        if (tween.isBackwards)
            tween.Rewind(true);
        else
            tween.Complete();
    }

    public void DOESleepAndPlayNext(float seconds)
    {
        StartCoroutine(sleepAndPlayNextCoroutine(seconds));
    }

    public void DOEPlay()
    {
        // tryRun records playback with the controller and decides whether to play, also while the
        // controller is already playing.
        if (tryRun())
            tween.Play();
    }

    /// <summary>
    /// Sends the tween back to where its current direction began: a forward tween rewinds to its
    /// start, a backwards one completes.
    /// </summary>
    public void DOERewind()
    {
        if (tween.isBackwards)
            tween.Complete();
        else
            tween.Rewind(true);
    }

    public void DOEPlayBackwards()
    {
        if (tryRun())
            tween.PlayBackwards();
    }

    public void DOERestart()
    {
        if (tryRun())
            tween.Restart(true);
    }

    /// <summary>
    /// If any DOEAnimation on this GameObject, this one included, is playing, those are flipped and
    /// nothing restarts. Only when none is playing does this one restart.
    /// </summary>
    public void DOERestartOrFlip()
    {
        if (DOEFlipAllDOETweens())
            return;
        if (tryRun())
            tween.Restart(true);
    }

    public void DOEPause()
    {
        tween.Pause();
    }

    public void DOETogglePause()
    {
        tween.TogglePause();
    }

    /// <summary>
    /// The tween and the controller are reversed together so that the controller's notion of
    /// direction keeps matching the tween.
    /// </summary>
    public void DOEFlip()
    {
        tween.Flip();
        controller.Reverse();
    }

    /// <summary>
    /// Kill(false) discards the tween without moving it to its end. CreateTween then rebuilds it
    /// from the current field values, so call this after CopyFields or other field changes.
    /// </summary>
    public void DOECommit()
    {
        tween.Kill(false);
        CreateTween();
    }

    public void DOECommitAndPlay()
    {
        DOECommit();
        DOEPlay();
    }

    /// <summary>
    /// The controller receives the duration, the loop count i and a callback that restarts the
    /// tween; the tween plays only if the controller accepts.
    /// </summary>
    public void DOEStarLoop(int i)
    {
        if (controller.TryRunLoop(duration, i, () => tween.Restart(true)))
            tween.Play();
    }

    public void DOESetLoop(int i)
    {
        controller.CountOfLoop = i;
    }

    public void DOEFinishLoop()
    {
        controller.FinishLoop();
    }

    /// <summary>
    /// Returns the first component on this GameObject whose id equals the given one (ordinal,
    /// case-sensitive), or null if there is none.
    /// </summary>
    public DOEAnimation GetDOTweenExtendedById(string id)
    {
        DOEAnimation[] animations = gameObject.GetComponents<DOEAnimation>();
        foreach (DOEAnimation anim in animations)
        {
            if (anim.id.Equals(id))
                return anim;
        }
        return null;
    }

    /// <summary>
    /// Like the other single ById commands, acts only on the first matching component and moves
    /// this component's Source to it.
    /// </summary>
    public void DOEPlayBackwardsById(string id)
    {
        applyToDOETweenById(id, anim => anim.DOEPlayBackwards());
    }

    public void DOEPlayById(string id)
    {
        applyToDOETweenById(id, anim => anim.DOEPlay());
    }

    public void DOERewindById(string id)
    {
        applyToDOETweenById(id, anim => anim.DOERewind());
    }

    public void DOERestartById(string id)
    {
        applyToDOETweenById(id, anim => anim.DOERestart());
    }

    /// <summary>
    /// Flips every matching component that is playing; only when none was flipped does the first
    /// match restart.
    /// </summary>
    public void DOERestartOrFlipById(string id)
    {
        if (DOEFlipDOETweensAllById(id))
            return;
        DOERestartById(id);
    }

    /// <summary>
    /// Looks the component up directly, so, unlike the applyToDOETweenById commands, it does not
    /// pass Source on.
    /// </summary>
    public void DOECommitById(string id)
    {
        DOEAnimation anim = GetDOTweenExtendedById(id);
        if (anim != null)
            anim.DOECommit();
    }

    public void DOECommitAndPlayById(string id)
    {
        applyToDOETweenById(id, anim => anim.DOECommitAndPlay());
    }

    /// <summary>
    /// Expects "id;seconds", e.g. "door;1.5" gives id "door" and a wait of 1.5 seconds. float.Parse
    /// uses the current culture, so the decimal separator depends on the locale. Input without ';'
    /// throws IndexOutOfRangeException, and a bad number throws FormatException.
    /// </summary>
    public void DOESleepAndPlayById(string param)
    {
        string[] parts = param.Split(';');
        string id = parts[0];
        float seconds = float.Parse(parts[1]);
        StartCoroutine(sleepAndPlayByIdCoroutine(seconds, id));
    }

    public void DOESleepAndPlayById(string id, float seconds)
    {
        StartCoroutine(sleepAndPlayByIdCoroutine(seconds, id));
    }

    public void DOECompleteById(string id)
    {
        DOEAnimation anim = GetDOTweenExtendedById(id);
        if (anim != null)
            anim.DOEComplete();
    }

    public void DOEPauseById(string id)
    {
        DOEAnimation anim = GetDOTweenExtendedById(id);
        if (anim != null)
            anim.DOEPause();
    }

    /// <summary>
    /// Every component receives this component's Source before playing, and this one keeps its own
    /// Source too.
    /// </summary>
    public void DOEPlayAll()
    {
        foreach (DOEAnimation anim in gameObject.GetComponents<DOEAnimation>())
        {
            anim.Source = sourceCache;
            anim.DOEPlay();
        }
    }

    public void DOERestartAll()
    {
        foreach (DOEAnimation anim in gameObject.GetComponents<DOEAnimation>())
        {
            anim.Source = sourceCache;
            anim.DOERestart();
        }
    }

    /// <summary>
    /// Unlike PlayAll and RestartAll, leaves each component's Source unchanged.
    /// </summary>
    public void DOERewindAll()
    {
        foreach (DOEAnimation anim in gameObject.GetComponents<DOEAnimation>())
        {
            anim.DOERewind();
        }
    }

    /// <summary>
    /// Returns true if at least one component was playing and got flipped. An exception from one
    /// component is logged and the loop goes on with the rest.
    /// </summary>
    public bool DOEFlipAllDOETweens()
    {
        DOEAnimation[] animations = gameObject.GetComponents<DOEAnimation>();
        bool flipped = false;
        foreach (DOEAnimation anim in animations)
        {
            try
            {
                if (anim.controller.IsPlaying)
                {
                    anim.DOEFlip();
                    flipped = true;
                }
            }
            catch (Exception exception)
            {
                string message = "DOEAnimation.DOEFlipAllDOETweens() (92baba) Error. ";
                // Says which reference was null; reading anim.controller here can itself run that
                // component's init.
                if (anim == null)
                    message += "anim : null";
                else if (anim.controller == null)
                    message += "controller : null";
                message = message + '\n' + exception.ToString();
                Debug.LogError(message);
            }
        }
        return flipped;
    }

    public void DOEPlayAllById(string id)
    {
        applyToAllDOETweensById(id, anim => anim.DOEPlay());
    }

    public void DOERestartAllById(string id)
    {
        applyToAllDOETweensById(id, anim => anim.DOERestart());
    }

    public void DOERewindAllById(string id)
    {
        applyToAllDOETweensById(id, anim => anim.DOERewind());
    }

    /// <summary>
    /// Flips only components that are both playing and carry the id. Nothing is caught here, so an
    /// exception ends the loop.
    /// </summary>
    public bool DOEFlipDOETweensAllById(string id)
    {
        DOEAnimation[] animations = gameObject.GetComponents<DOEAnimation>();
        bool flipped = false;
        foreach (DOEAnimation anim in animations)
        {
            if (anim.controller.IsPlaying && anim.id.Equals(id))
            {
                anim.DOEFlip();
                flipped = true;
            }
        }
        return flipped;
    }

    public void CopyFields(DOEAnimation target)
    {
        CopyFields(this, target);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("name:").Append(name)
            .Append("; type:").Append(GetType().ToString())
            .Append("; id:").Append(id)
            .Append("; activeSelf:").Append(gameObject.activeSelf)
            .Append("; activeInHierarchy:").Append(gameObject.activeInHierarchy);
        if (tween == null)
            builder.Append("; Tween is null;");
        else
            builder.Append("; isBackwards:").Append(tween.isBackwards);
        return builder.ToString();
    }

    /// <summary>
    /// Copies timing, ease, loop, end values, options and event settings. The onX fields are
    /// assigned, so the target refers to the same UnityEvent objects as the source.
    /// ActionAfterCreation and Source are not copied, and the target's tween is not rebuilt until
    /// DOECommit runs.
    /// </summary>
    public static void CopyFields(DOEAnimation source, DOEAnimation taget)
    {
        taget.delay = source.delay;
        taget.duration = source.duration;
        taget.easeType = source.easeType;
        taget.easeCurve = source.easeCurve;
        taget.loopType = source.loopType;
        taget.loops = source.loops;
        taget.id = source.id;
        taget.isRelative = source.isRelative;
        taget.isFrom = source.isFrom;
        taget.autoKill = source.autoKill;
        taget.isActive = source.isActive;
        taget.isValid = source.isValid;
        taget.animationType = source.animationType;
        taget.autoPlay = source.autoPlay;
        taget.endValueFloat = source.endValueFloat;
        taget.endValueV3 = source.endValueV3;
        taget.endValueColor = source.endValueColor;
        taget.endValueRect = source.endValueRect;
        taget.optionalBool0 = source.optionalBool0;
        taget.optionalInt0 = source.optionalInt0;
        taget.endValueString = source.endValueString;
        taget.optionalFloat0 = source.optionalFloat0;
        taget.optionalString = source.optionalString;
        taget.optionalRotationMode = source.optionalRotationMode;
        taget.optionalScrambleMode = source.optionalScrambleMode;
        taget.isIndependentUpdate = source.isIndependentUpdate;
        taget.hasOnComplete = source.hasOnComplete;
        taget.hasOnPlay = source.hasOnPlay;
        taget.hasOnStart = source.hasOnStart;
        taget.hasOnStepComplete = source.hasOnStepComplete;
        taget.hasOnUpdate = source.hasOnUpdate;
        taget.onComplete = source.onComplete;
        taget.onPlay = source.onPlay;
        taget.onStart = source.onStart;
        taget.onStepComplete = source.onStepComplete;
        taget.onUpdate = source.onUpdate;
    }

    /// <summary>
    /// Kills an existing tween without completing it before the reference is replaced; a null
    /// reference is simply overwritten.
    /// </summary>
    public static void SetTween(ref Tween tween, Tween value)
    {
        if (tween != null)
            tween.Kill(false);
        tween = value;
    }

    /// <summary>
    /// The duration is passed as a delegate, so the controller reads the current value on each
    /// call. The controller exists even when the component is inactive or invalid; only tween
    /// creation is skipped then.
    /// </summary>
    private void init()
    {
        if (hasAlreadyInitialized)
            return;
        hasAlreadyInitialized = true;

        controller = new DOEControllerOfAnimationProcess<DOEAnimation>(this);
        controller.Duration = () => duration;
        controller.ComplateTween = complateTween;

        if (!isActive || !isValid)
            return;

        CreateTween();

        // For a From tween the two actions swap: Rewind completes the tween and Complete rewinds
        // it.
        if (ActionAfterCreation == TypesOfActions.Rewind)
        {
            if (isFrom)
                tween.Complete();
            else
                tween.Rewind(true);
        }
        else if (ActionAfterCreation == TypesOfActions.Complete)
        {
            if (isFrom)
                tween.Rewind(true);
            else
                tween.Complete();
        }
    }

    /// <summary>
    /// Reads only persistent listeners, those serialized on the event. Listener targets of other
    /// types are skipped, and each DOEAnimation found completes and so also completes its own
    /// onStart and onPlay targets.
    /// </summary>
    private void complateTarget(UnityEvent e)
    {
        for (int i = 0; i < e.GetPersistentEventCount(); i++)
        {
            DOEAnimation anim = e.GetPersistentTarget(i) as DOEAnimation;
            if (anim != null)
                anim.DOEComplete();
        }
    }

    /// <summary>
    /// Example: components A and B both have id "x" and A.Source is M. A.DOEPlayById("x") sets
    /// A.Source to null, gives the first match (A itself) Source M and plays it, and leaves B
    /// untouched.
    /// </summary>
    private void applyToDOETweenById(string id, Action<DOEAnimation> action)
    {
        DOEAbstractManager source = sourceCache;
        sourceCache = null;
        foreach (DOEAnimation anim in gameObject.GetComponents<DOEAnimation>())
        {
            if (anim.id.Equals(id))
            {
                anim.Source = source;
                action(anim);
                return;
            }
        }
    }

    /// <summary>
    /// Clears this component's Source, then gives the same Source to every matching component, this
    /// one included if it matches.
    /// </summary>
    private void applyToAllDOETweensById(string id, Action<DOEAnimation> action)
    {
        DOEAbstractManager source = sourceCache;
        sourceCache = null;
        foreach (DOEAnimation anim in gameObject.GetComponents<DOEAnimation>())
        {
            if (anim.id.Equals(id))
            {
                anim.Source = source;
                action(anim);
            }
        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so a timeScale of 0 holds the wait.
    /// </summary>
    private WaitForSeconds DOEWaitForSeconds(float seconds)
    {
        return new WaitForSeconds(seconds);
    }

    /// <summary>
    /// Called by the controller when playback has to finish. An autoKill tween is killed; any other
    /// tween jumps to the end of its current direction.
    /// </summary>
    private void complateTween()
    {
        if (autoKill)
            tween.Kill(false);
        else if (tween.isBackwards)
            tween.Rewind(true);
        else
            tween.Complete();
    }

    /// <summary>
    /// A missing tween is built first, so the controller's answer can be acted on.
    /// </summary>
    private bool tryRun()
    {
        if (tween == null)
            CreateTween();
        return controller.TryRun();
    }

    /// <summary>
    /// Pauses through the inherited DOPause, waits, then resumes through the inherited DOPlay; the
    /// ById and Next variants below differ only in the final call.
    /// </summary>
    private IEnumerator sleepAndPlayCoroutine(float seconds)
    {
        DOPause();
        yield return DOEWaitForSeconds(seconds);
        DOPlay();
    }

    private IEnumerator sleepAndPlayByIdCoroutine(float seconds, string id)
    {
        DOPause();
        yield return DOEWaitForSeconds(seconds);
        DOPlayById(id);
    }

    private IEnumerator sleepAndPlayNextCoroutine(float seconds)
    {
        DOPause();
        yield return DOEWaitForSeconds(seconds);
        DOPlayNext();
    }

    /// <summary>
    /// Chooses what init does to a newly created tween: leave it as created, rewind it or complete
    /// it.
    /// </summary>
    public enum TypesOfActions
    {
        Nothing = 0,
        Rewind = 1,
        Complete = 2,
    }
}

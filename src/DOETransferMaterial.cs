/*
 * Scrolls the texture offset of the renderer's material on enable, with DOOffset, the chosen loop
 * count and type, and either an ease or a custom curve. Reading render.material gives this
 * renderer its own material copy. On disable the stored tween is replaced with null through
 * DOEAnimation.SetTween.
 */
using UnityEngine;
using DG.Tweening;

public class DOETransferMaterial : MonoBehaviour{
	[SerializeField]
	private Vector2 offset;
	[SerializeField]
	private float duration=3f;

	private Renderer render;
	[SerializeField]
	private Ease easeType;
	[SerializeField]
	private AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	[SerializeField]
	private LoopType loopType = LoopType.Yoyo;
	[SerializeField]
	private int loops = -1;

	public Vector2 output;

	Tween tweenCache;

	Tween tween
	{
		get { return tweenCache; }
		set { DOEAnimation.SetTween(ref tweenCache, value); }
	}

	void OnEnable()
	{
		render = GetComponent<Renderer>();
		// With loops = -1, DOTween repeats without end; Yoyo plays each repeat back toward the
		// start offset.
		tween=render.material.DOOffset(offset, duration).SetLoops(loops, loopType);
		if (easeType == Ease.INTERNAL_Custom)
			tween.SetEase(easeCurve);
		else
			tween.SetEase(easeType);
	}

	void OnDisable()
	{
		tween = null;
	}
}

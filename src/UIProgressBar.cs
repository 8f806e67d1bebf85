/*
 * Vertical progress bar with a label that rides on the top of the filled part. SetValue tweens
 * CurrentValue with DOTween; each step goes through the property setter, which recomputes the clip
 * height, the label position and text, and the Overflow state when the value exceeds MaxValue. A
 * state change recolours the indicator and swaps the pointer sprite from two lookup tables, the
 * colour table being filled in Awake.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	
	public enum ProgressBarState {
		Normal,
		Overflow
	}
	
	public enum ProgressBarIcon {
		Mass = 230
	}
	
	// properties
	[SerializeField]
	private float tweenDuration = 1.0f;
	[SerializeField]
    private Ease tweenEasyType = Ease.InQuart;

	
	// UI nodes
	[SerializeField]
	private tk2dClippedSprite progressIndicator;
	[SerializeField]
	private Transform labelTransform;
	[SerializeField]
	private tk2dSprite labelIcon;
	[SerializeField]
	private tk2dSprite pointerSprite;
	[SerializeField]
	private ShadowTextMesh labelTextMesh;

	[SerializeField]
	private Color normalColor = Color.green;
	[SerializeField]
	private Color overflowColor = Color.red;

	[SerializeField]
	private ProgressBarIcon barIcon = ProgressBarIcon.Mass;
	[SerializeField]
	public float MaxValue = 0.0f;
	[SerializeField]
	private int roundDecimals = 0;

	// member fields
	Tweener progressTweener = null;
	Tweener pointerTweener = null;

	float currentValue = 0.0f;

	private ProgressBarState state = ProgressBarState.Normal;
	
	Dictionary<ProgressBarState, int> stateSprites = new Dictionary<ProgressBarState,int>()
	{
		{ ProgressBarState.Normal, 232},
		{ ProgressBarState.Overflow, 231}
	};
	
	/// <summary>
	/// Filled from the inspector colours in Awake, which must run before any state change.
	/// </summary>
	Dictionary<ProgressBarState, Color> stateColors = new Dictionary<ProgressBarState, Color>();
	
	#region Properties
	public float CurrentValue
	{
		get
		{
			return this.currentValue;
		}
		set 
		{
			this.currentValue = value;
			this.onParameterUpdate();
		} 
	}
	
	public ProgressBarState BarState
	{
		get
		{
			return this.state;
		}
		set
		{
			// Only a real change restyles the bar, so repeated tween steps in one state cost
			// nothing extra.
			if (value != this.state)
			{
				this.state = value;
				this.onStateChanged();
			}
		}
	}
	#endregion
	
	#region public-members
	public void SetValueImmediately(float value)
	{
		// A zero-length tween, still routed through DOTween so any running tween is killed first.
		this.SetValue(value, 0, Ease.Linear);
	}
		
	public void SetValue(float value)
	{
		this.SetValue(value, this.tweenDuration, this.tweenEasyType);
	}
	
	public void SetValue(float value, float duration, Ease easyType)
	{
		if (this.progressTweener != null)
		{
			// Kill(false) stops the old tween without jumping to its end, so the new one starts
			// from the value already reached.
			this.progressTweener.Kill(false);
		}
		
		this.progressTweener = DOTween.To(newValue => { this.CurrentValue = newValue; }, this.CurrentValue, value, duration).SetEase(easyType);
	}
	
	public void SetMaxValue(float maxValue)
	{
		if (maxValue != this.MaxValue)
		{
			this.MaxValue = maxValue;
			this.onParameterUpdate();
		}
	}
	
	public void IndicateOverflow()
	{
		// Starts a pulse only when none is running: four 0.5 s yoyo loops grow the label to 1.15
		// and back twice, two seconds in all.
		if (this.pointerTweener == null || !this.pointerTweener.IsActive())
		{
			this.pointerTweener = this.labelTransform.DOScale(1.15f, 0.5f).SetEase(Ease.InOutQuart).SetLoops(4, LoopType.Yoyo).SetAutoKill(true);
		}
	}
	#endregion
	
	#region protected-members
	// Use this for initialization
	void Awake () {
		this.labelIcon.SetSprite((int)this.barIcon);
		this.stateColors[ProgressBarState.Normal] = this.normalColor;
		this.stateColors[ProgressBarState.Overflow] = this.overflowColor;
		// The BarState setter reacts only to changes, so the initial Normal look is applied here
		// directly.
		this.onStateChanged();
	}
	
	void OnDestroy()
	{
		if (this.progressTweener != null)
		{
			this.progressTweener.Kill(false);
		}
		
		if (pointerTweener != null)
		{
			this.pointerTweener.Kill(false);
		}
	}
	
	void Start () {
		
	}
	#endregion
	
	#region private-members
	private void onParameterUpdate()
	{
		// bar clip region
		float percentValue = Mathf.Min(1.0f, this.currentValue / this.MaxValue);
		Rect rect = this.progressIndicator.ClipRect;
		rect.height = percentValue;
		this.progressIndicator.ClipRect = rect;
		
		// label position
		this.labelTransform.localPosition = new Vector3(this.labelTransform.localPosition.x, 0.1f  + 2 * percentValue * this.progressIndicator.GetBounds().extents.y, this.labelTransform.localPosition.z);
		
		// label text
		this.labelTextMesh.setText(Math.Round(this.currentValue, roundDecimals).ToString());
		
		// state
		this.BarState = this.currentValue > this.MaxValue ? ProgressBarState.Overflow : ProgressBarState.Normal;
	}
	
	private void onStateChanged()
	{
		// set sprite
		this.progressIndicator.color = this.stateColors[this.state];
		this.pointerSprite.SetSprite(this.stateSprites[this.state]);
	}
	#endregion
}

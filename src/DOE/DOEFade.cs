using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	// Fades the object's tk2d sprite, or else its tk2d text, to endValue.
	[Serializable]
	public class DOEFade : DOETweenCreator
	{
		public float endValue;

		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.Fade; }
		}

		public override void Translate(DOEDataProcessor p)
		{
			base.Translate(p);
			p.Float("endValue", ref endValue);
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return Fade(obj, endValue, Duration);
		}

		internal static Tween Fade(MonoBehaviour obj, float alpha, float duration)
		{
			var sprite = obj.GetComponent<tk2dBaseSprite>();
			if (sprite != null)
				return sprite.DOFade(alpha, duration);
			return obj.GetComponent<tk2dTextMesh>().DOFade(alpha, duration);
		}
	}
}

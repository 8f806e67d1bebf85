using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	// Fades to a random alpha between from and to.
	[Serializable]
	public class DOERangFade : DOETweenCreator
	{
		public float from;
		public float to;

		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandFade; }
		}

		public override void Translate(DOEDataProcessor p)
		{
			base.Translate(p);
			p.RangFloat("alpha", ref from, ref to);
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return DOEFade.Fade(obj, UnityEngine.Random.Range(from, to), Duration);
		}
	}
}

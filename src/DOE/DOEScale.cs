using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOEScale : DOETweenCreator
	{
		public Vector3 endValue;

		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.Scale; }
		}

		public override void Translate(DOEDataProcessor p)
		{
			base.Translate(p);
			p.Vector3("endValue", ref endValue);
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return obj.transform.DOScale(endValue, Duration);
		}
	}
}

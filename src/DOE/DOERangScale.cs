using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOERangScale : DOERangVector
	{
		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandScale; }
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return obj.transform.DOScale(TORDATOR.RC2Utill.GetRandomVector3(from, to), Duration);
		}
	}
}

using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOERangRotate : DOERangVector
	{
		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandRotate; }
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return obj.transform.DORotate(TORDATOR.RC2Utill.GetRandomVector3(from, to), Duration);
		}
	}
}

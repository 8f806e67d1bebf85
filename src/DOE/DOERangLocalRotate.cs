using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOERangLocalRotate : DOERangVector
	{
		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandLocalRotate; }
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			return obj.transform.DOLocalRotate(TORDATOR.RC2Utill.GetRandomVector3(from, to), Duration);
		}
	}
}

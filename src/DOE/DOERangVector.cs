using System;
using UnityEngine;

namespace DOE
{
	// A creator whose end value is a random vector between from and to (per component).
	[Serializable]
	public abstract class DOERangVector : DOETweenCreator
	{
		public Vector3 from;
		public Vector3 to;

		public override void Translate(DOEDataProcessor p)
		{
			base.Translate(p);
			p.Vector3("from", ref from);
			p.Vector3("to", ref to);
		}
	}
}

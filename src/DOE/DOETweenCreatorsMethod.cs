/*
 * Holds the serialized form of tween creators and maps each type to its factory. DOEData pairs a
 * creator type with its flattened floats. DOETweenCreators turns a type into a new creator by
 * array index and caches one instance of each creator. DOEDataWriter appends floats in the order a
 * creator's Translate visits its fields, mirroring DOEDataReader. The two move creators build
 * DOMove or DOLocalMove tweens toward a computed target.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOEData
	{
		#region Serialize
		[SerializeField]
		public DOETweenCreatorTypes Type;
		[SerializeField]
		public bool forSave = false;
		[SerializeField]
		public float[] Data;
		#endregion
	}

	public static class DOETweenCreators
	{
		public delegate DOETweenCreator MakeCreator();

		/// <summary>
		/// Position is the mapping: Make returns Makers[(int)type](), and each call builds a new
		/// instance.
		/// </summary>
		public static readonly MakeCreator[] Makers = new MakeCreator[]
			{ () => new DOERangMove()
			, () => new DOERangLocalMove()
			, () => new DOERangRotate()
			, () => new DOERangLocalRotate()
			, () => new DOERangScale()
			, () => new DOERangFade()
			, () => new DOEFade()
			, () => new DOEScale()
			};

		/// <summary>
		/// Built on first read with one instance from each maker, then the same array is returned
		/// afterwards.
		/// </summary>
		private static DOEDataTranslator[] translatorsCache = null;
		
		public static DOEDataTranslator[] Translators
		{
			get
			{
				if (translatorsCache == null)
				{
					translatorsCache = new DOEDataTranslator[Makers.Length];
					for (int i = 0; i < Makers.Length; i++)
					{
						translatorsCache[i] = Makers[i]();
					}
				}

				return translatorsCache;
			}
		}

		public static DOETweenCreator Make(DOETweenCreatorTypes type)
		{
			// There is no range check; an integer outside Makers' bounds throws
			// IndexOutOfRangeException.
			return Makers[(int)type]();
		}
	}

	public class DOEDataWriter : DOEDataProcessor
	{
		/// <summary>
		/// Keeps growing across Translate calls until Reset; ToArray copies out what has been
		/// written so far.
		/// </summary>
		System.Collections.Generic.List<float> data = new System.Collections.Generic.List<float>();

		public void Reset()
		{
			data.Clear();
		}

		public void Float(string name, ref float value)
		{
			data.Add(value);
		}

		public void RangFloat(string name, ref float value1, ref float value2)
		{
			data.Add(value1);
			data.Add(value2);
		}

		public void Vector2(string name, ref Vector2 value)
		{
			data.Add(value.x);
			data.Add(value.y);
		}

		public void Vector3(string name, ref Vector3 value)
		{
			data.Add(value.x);
			data.Add(value.y);
			data.Add(value.z);
		}

		public void Color(string name, ref Color value)
		{
			data.Add(value.r);
			data.Add(value.g);
			data.Add(value.b);
			data.Add(value.a);
		}

		public void Ears(string name, ref Ease ease, string curveName, ref AnimationCurve curve)
		{
			// Stored as the enum's integer, which the reader casts back with (Ease)(int).
			data.Add((int)ease);
			if (ease == Ease.INTERNAL_Custom)
			{
				// A null custom curve becomes linear 0-to-1 and is written back through ref, so
				// the creator's own field changes too.
				if (curve == null) curve = AnimationCurve.Linear(0, 0, 1, 1);
				var length = curve.length;
				// The key count comes before the keys so the reader knows how many four-float
				// groups follow.
				data.Add(length);
				for (int i = 0; i < length; i++)
				{
					var key = curve[i];
					data.Add(key.time);
					data.Add(key.value);
					data.Add(key.inTangent);
					data.Add(key.outTangent);
				}
			}
		}

		public float[] ToArray()
		{
			return data.ToArray();
		}
	}
	[Serializable]
	public class DOERangMove : DOERangVector
	{
		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandMove; }
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			// The target comes from GetRandomVector3(from, to), evaluated once per CreateTween
			// call, so each pooled object gets its own call's result.
			return obj.transform.DOMove(TORDATOR.RC2Utill.GetRandomVector3(from, to), Duration);
		}
	}
	[Serializable]
	public class DOERangLocalMove : DOERangVector
	{
		public override DOETweenCreatorTypes Type
		{
			get { return DOETweenCreatorTypes.RandLocalMove; }
		}

		protected override Tween createTween(MonoBehaviour obj)
		{
			// Same as the world-space move, but uses DOLocalMove so the target is in the parent's
			// space.
			return obj.transform.DOLocalMove(TORDATOR.RC2Utill.GetRandomVector3(from, to), Duration);
		}
	}
}

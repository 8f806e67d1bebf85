/*
 * Rebuilds tween creators from serialized float arrays. A DOEListOfTweenCreators keeps one DOEData
 * per creator. LoadTweenCreators makes a creator for each entry's Type, points a DOEDataReader at
 * the entry's floats, and lets the creator's Translate pull its fields in order. The field order
 * in Translate is the storage format, and CreateTween then builds the tween and applies either the
 * ease or the custom curve.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[Serializable]
	public class DOEListOfTweenCreators
	{
		#region Serialize
		[SerializeField]
		public DOEData[] serializableData = new DOEData[0];
		#endregion

		/// <summary>
		/// Not serialized, so it is null after deserialization until LoadTweenCreators runs;
		/// DOEParticle.Init checks for that.
		/// </summary>
		[NonSerialized]
		public DOETweenCreator[] creators;

		virtual public string Name
		{
			get
			{
				return "None";
			}
		}
		
		public void LoadTweenCreators(DOEDataReader reader=null)
		{
			// Replaced on every call; index i always matches serializableData[i].
			creators = new DOETweenCreator[serializableData.Length];
			// One reader serves all entries, because Reset(translator) rewinds its position for
			// each one.
			if (reader == null)
				reader = new DOEDataReader();
			for (int i = 0; i < serializableData.Length; i++)
			{
				var translator = serializableData[i];
				var creator = DOETweenCreators.Make(translator.Type);
				reader.Reset(translator);
				creator.Translate(reader);
				creators[i] = creator;
			}
		}
	}

	public class DOEDataReader : DOEDataProcessor
	{
		/// <summary>
		/// floatPointer is the next index to read. Each method consumes a fixed number of floats
		/// and ignores its name arguments, so reads must follow the exact order DOEDataWriter wrote
		/// them.
		/// </summary>
		float[] data;
		int floatPointer = 0;

		public void Reset(DOEData data)
		{
			this.data = data.Data;
			Reset();
		}

		public void Reset()
		{
			floatPointer = 0;
		}

		public void Float(string name, ref float value)
		{
			value = data[floatPointer++];
		}

		public void RangFloat(string name, ref float value1, ref float value2)
		{
			value1 = data[floatPointer++];
			value2 = data[floatPointer++];
		}

		public void Vector2(string name, ref Vector2 value)
		{
			value.x = data[floatPointer++];
			value.y = data[floatPointer++];
		}

		public void Vector3(string name, ref Vector3 value)
		{
			value.x = data[floatPointer++];
			value.y = data[floatPointer++];
			value.z = data[floatPointer++];
		}

		public void Color(string name, ref Color value)
		{
			value.r = data[floatPointer++];
			value.g = data[floatPointer++];
			value.b = data[floatPointer++];
			value.a = data[floatPointer++];
		}

		public void Ears(string name, ref Ease ease, string curveName, ref AnimationCurve curve)
		{
			// The ease is stored as a float holding the enum's integer. A custom curve follows as
			// a key count, then four floats per key; two keys use 1 + 1 + 8 = 10 floats in all.
			// For any other ease the curve is left as it was.
			ease = (Ease)(int)data[floatPointer++];
			if (ease == Ease.INTERNAL_Custom)
			{
				curve = new AnimationCurve();
				int length = (int)data[floatPointer++];
				for (int i = 0; i < length; i++)
				{
					// C# evaluates arguments left to right, so the four reads fill time, value,
					// inTangent and outTangent in that order.
					curve.AddKey(new Keyframe(data[floatPointer++], data[floatPointer++], data[floatPointer++], data[floatPointer++]));
				}
			}
		}
	}

	[Serializable]
	public abstract class DOETweenCreator : DOEDataTranslator
	{
		/// <summary>
		/// Starts as an empty delegate, so it can be invoked without a null check.
		/// </summary>
		public Action OnChange = () => { };

		#region Inspector
		public float Duration;
		public Ease Ease;
		/// <summary>
		/// Defaults to a linear 0-to-1 curve, used only when Ease is INTERNAL_Custom.
		/// </summary>
		public AnimationCurve Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		public abstract DOETweenCreatorTypes Type { get; }

		protected abstract Tween createTween(MonoBehaviour obj);

		/// <summary>
		/// The same method reads with a DOEDataReader and writes with a DOEDataWriter, so this
		/// order (Duration, then ease and curve) defines the stored layout.
		/// </summary>
		public virtual void Translate(DOEDataProcessor p)
		{
			p.Float("Duration", ref Duration);
			p.Ears("Ears", ref Ease, "Curve", ref Curve);
		}
		#endregion

		public Tween CreateTween(MonoBehaviour obj)
		{
			var tween = createTween(obj);
			// INTERNAL_Custom selects the stored curve instead of a built-in ease.
			if (Ease == Ease.INTERNAL_Custom)
				tween.SetEase(Curve);
			else
				tween.SetEase(Ease);
			return tween;
		}
	}
}

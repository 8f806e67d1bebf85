/*
 * Runs a set of tween animations over pooled copies of prefabs and times the whole set as one run.
 * Each DOEParticle entry gets a PoolOfParticles at the same index. DOECommit sizes every prefab
 * pool to CountOfParticles, then gives each pooled object one tween per creator. The longest
 * creator Duration becomes the run length. Play and restart go through a
 * DOEControllerOfAnimationProcess, which reports the run to the Source manager and completes all
 * tweens once that length has passed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DOE
{
	[AddComponentMenu("DOE/DOEParticleSystem")]
	public class DOEParticleSystem : MonoBehaviour, DOEExecutable
	{
		#region Serialize
		[SerializeField]
		public List<DOEParticle> types = new List<DOEParticle>();
		#endregion

		/// <summary>
		/// Longest creator Duration across every type, rebuilt from zero on each DOECommit; the
		/// controller reads it through its Duration delegate.
		/// </summary>
		float maxDuration = 0f;
		List<Tween> tweens = new List<Tween>();
		DOEControllerOfAnimationProcess<DOEParticleSystem> controller;
		/// <summary>
		/// Matched to types by index: a new entry is added only when types has more entries than
		/// pools, and existing entries are reused on later commits.
		/// </summary>
		List<PoolOfParticles> pools = new List<PoolOfParticles>();

		DOEAbstractManager sourceCache;
		public DOEAbstractManager Source
		{
			get { return sourceCache; }
			set {
				sourceCache = value;
			}
		}

		#region UnityEvents
		void Awake()
		{
			// Registers OnEnable with the last initialization priority, so a commit also runs
			// through that sequence and not only on Unity's own enable.
			TORDATOR.SequenceInitializer.AddInitialization(TORDATOR.SequenceInitializer.Priority.last, "(658335) DOEParticleSystem name:"+name, OnEnable);
			controller = new DOEControllerOfAnimationProcess<DOEParticleSystem>(this);
			// Read at the start of each run, so a commit that changes maxDuration affects the next
			// wait without rebuilding the controller.
			controller.Duration = () => maxDuration;
			// Called by the controller when the wait ends, and also right away when TryRun refuses
			// to run because the object is inactive.
			controller.ComplateTween = DOEComplate;
		}

		void OnEnable()
		{
			// Commits only when some type has no pool yet, such as on first enable or after types
			// grew; re-enabling with unchanged types keeps the existing tweens.
			if (pools.Count < types.Count)
				DOECommit();
		}
		#endregion

		#region DOE

		public void DOEPlay()
		{
			// Every play goes through TryRun, so the controller tracks the run and its
			// completion timer.
			if (!controller.TryRun())
				return;

			foreach (var item in tweens)
			{
				item.Play();
			}
		}

		public void DOERestart()
		{
			if (!controller.TryRun())
				return;

			foreach (var item in tweens)
			{
				item.Restart();
			}
		}

		public void DOERewind()
		{
			// Stops only the pending completion coroutine; FinishPlayDOE is not called, so the
			// controller's playing flag and manager stay as they were.
			controller.ForceStop();
			foreach (var item in tweens)
			{
				item.Rewind();
			}
		}

		public void DOEComplate()
		{
			foreach (var item in tweens)
			{
				item.Complete();
			}
		}

		public void DOEKill()
		{
			foreach (var item in tweens)
			{
				// Rewinding before Kill puts each target back to its start values before the tween
				// is dropped.
				item.Rewind();
				item.Kill();
			}
			tweens.Clear();
		}

		public void DOECommit()
		{
			// Pooled objects are reused, so their old tweens are rewound and removed first; the
			// list then holds only the tweens built in this commit.
			DOEKill();
			maxDuration = 0f;
			for (int i = 0; i < types.Count; i++)
			{
				var type = types[i];
				PoolOfParticles pool;
				if (pools.Count <= i)
				{
					pool = new PoolOfParticles(type);
					pools.Add(pool);
				}
				else
				{
					pool = pools[i];
				}
				// Example: type A yields 1.5 and type B yields 2.0, so maxDuration = max(0, 1.5,
				// 2.0) = 2.0.
				maxDuration = Mathf.Max(maxDuration, pool.InitPools(tweens));
			}
			// Leaves every new tween at its start and cancels any completion wait still pending.
			DOERewind();
		}

		float initPool(TORDATOR.Pool<MonoBehaviour> pool, DOEParticle type)
		{
			var result = 0f;
			return result;
		}
		
		#endregion

		[System.Serializable]
		public class DOEParticle : DOEListOfTweenCreators
		{
			#region Serialize
			[SerializeField]
			public List<MonoBehaviour> Prefabs = new List<MonoBehaviour>();
			[SerializeField]
			public uint CountOfParticles = 0;
			#endregion
			static DOEDataReader reader;

			public override string Name
			{
				get
				{
					// Falls back to "None" when there are no prefabs or the first slot is empty.
					return Prefabs.Count == 0 || Prefabs[0] == null ? "None" : Prefabs[0].name;
				}
			}

			/// <summary>
			/// Loads creators on first use, adds one tween per creator for obj, and returns the
			/// longest creator Duration. SetAutoKill(false) keeps finished tweens alive so they can
			/// be rewound and replayed.
			/// </summary>
			public float Init(List<Tween> tweens, MonoBehaviour obj)
			{
				var result = 0f;
				if (creators == null)
					LoadTweenCreators(reader);
				foreach (var item in creators)
				{
					result = Mathf.Max(result, item.Duration);
					tweens.Add(item.CreateTween(obj).SetAutoKill(false));
				}
				return result;
			}
		}

		/// <summary>
		/// Holds one TORDATOR pool per prefab of a single type, matched by prefab index.
		/// </summary>
		class PoolOfParticles
		{
			DOEParticle type;
			List<TORDATOR.Pool<MonoBehaviour>> pools = new List<TORDATOR.Pool<MonoBehaviour>>();

			public PoolOfParticles(DOEParticle type)
			{
				this.type = type;
			}

			public float InitPools(List<Tween> tweens)
			{
				float result = 0;
				for (int i = 0; i < type.Prefabs.Count; i++)
				{
					TORDATOR.Pool<MonoBehaviour> pool;
					var prefab = type.Prefabs[i];
					if (pools.Count <= i)
					{
						pool = new TORDATOR.Pool<MonoBehaviour>(prefab, true);
						pools.Add(pool);
					}
					else
					{
						pool = pools[i];
					}
					// Count is set again from CountOfParticles on every commit; each item the pool
					// then yields is moved to its local origin and given fresh tweens.
					pool.Count = (int)type.CountOfParticles;
					foreach (var item in pool)
					{
						item.transform.localPosition = Vector3.zero;
						result = Mathf.Max(result, type.Init(tweens, item));
					}
				}
				return result;
			}
		}
	}
}

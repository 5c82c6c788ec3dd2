/*
 * Compares three ways of visiting a large set of values, each randomly present or absent, every
 * frame: null-checked references, Option matching through a struct matcher, and Option matching
 * through a delegate. Awake builds both arrays from the same random draws, so every pass sees
 * identical data.
 */
using System;
using Common;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Game
{
	public class StructOptionSpeedTest : MonoBehaviour
	{
		[SerializeField] private int count = 100000;

		private Data[] pointers;
		private Option<Data>[] options;

		/// <summary>
		/// Created once, so the delegate pass reuses a single delegate instance rather than
		/// converting the method group on each call.
		/// </summary>
		private readonly Action<Data> matcherAsAction = ProcessValue;

		private void Awake()
		{
			pointers = new Data[count];
			options = new Option<Data>[count];

			for (var index = 0; index < count; index++)
			{
				// About half of the entries end up null.
				var useValue = Random.value > 0.5f;

				pointers[index] = useValue
					? new Data(Random.Range(1, 1000))
					: null;

				options[index] = Option<Data>.AsOption(pointers[index]);
			}
		}

		private void Update()
		{
			ProcessPointers();
			ProcessOptions();
			ProcessUsingAction();
		}

		private void ProcessPointers()
		{
			for (var index = 0; index < pointers.Length; index++)
			{
				var data = pointers[index];

				if (data != null)
				{
					ProcessValue(data);
				}
			}
		}

		private void ProcessOptions()
		{
			for (var index = 0; index < options.Length; index++)
			{
				options[index].Match(new ProcessValueMatcher());
			}
		}

		private void ProcessUsingAction()
		{
			for (var index = 0; index < options.Length; index++)
			{
				options[index].Match(matcherAsAction);
			}
		}

		private readonly struct ProcessValueMatcher : IOptionMatcher<Data>
		{
			public void OnSome(Data data)
			{
				ProcessValue(data);
			}

			public void OnNone()
			{
			}
		}

		private class Data
		{
			public readonly int value;

			public Data(int value)
			{
				this.value = value;
			}
		}

		/// <summary>
		/// The result is discarded, so each present value only gives the pass some work to do.
		/// </summary>
		private static void ProcessValue(Data data)
		{
			Mathf.FloorToInt(Mathf.Sqrt(data.value));
		}
	}
}

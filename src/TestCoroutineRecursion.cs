/*
 * Counts down from 1000 in a coroutine that recurses by yielding a nested coroutine for each step.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
	public class TestCoroutineRecursion : MonoBehaviour
	{
		private void Start()
		{
			StartCoroutine(DoRecursion(1000, holder));
		}

		private IEnumerator DoRecursion(int value, ValueHolder previousValue)
		{
			previousValue.Value = value;

			if (value > 0)
			{
				value--;

				Debug.Log($"Value: {value}");

				var previousHolder = new ValueHolder();
				// Unity runs the nested coroutine to completion first, so previousHolder already
				// holds the child's value, for example 999 after the first step.
				yield return DoRecursion(value, previousHolder);

				Debug.Log($"Previous: {previousHolder.Value}");
			}
		}

		private ValueHolder holder = new ValueHolder();

		private class ValueHolder
		{
			public int Value { get; set; }
		}
	}
}

/*
 * Keeps the delinquent report list, one pooled DelinquentStudentItem per Delinquency component, in
 * step with signals that add students, remove them or report them leaving. On open it compares the
 * list size with DelinquencyManager's total and rebuilds the list when they differ, then refreshes
 * every progress bar from the delinquency stat. ClearAll recycles every item back to the pool
 * before the dictionary is emptied.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class DelinquentStudentsReportHandler : SignalHandlerAcademiaComponent
	{
		private const string DELINQUENT_STUDENT_ITEM_PREFAB = "DelinquentStudentItem";

		[SerializeField]
		private Transform content;

		[SerializeField]
		private PrefabManager pool;

		/// <summary>
		/// Keyed by each student's Delinquency component, so a student has at most one item.
		/// </summary>
		private readonly Dictionary<Delinquency, DelinquentStudentItem> delinquentList =
			new Dictionary<Delinquency, DelinquentStudentItem>();

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(this.content);
			GameSignals.ADD_STUDENT_TO_DELINQUENT_LIST.AddListener(this.AddToDelinquentList);
			GameSignals.REMOVE_STUDENT_FROM_DELINQUENT_LIST.AddListener(this.RemoveFromDelinquentList);
			GameSignals.NOTIFY_STUDENT_LEFT.AddListener(this.RemoveFromDelinquentList);
			GameSignals.DESERIALIZATION_DONE.AddListener(this.OnDeserializationDone);
			AddSignalListener(GameSignals.OPEN_DELINQUENCY_REPORT, this.OnOpen);
			AddSignalListener(GameSignals.CLEAR_ALL, args => this.ClearAll());
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.ADD_STUDENT_TO_DELINQUENT_LIST.RemoveListener(this.AddToDelinquentList);
			GameSignals.REMOVE_STUDENT_FROM_DELINQUENT_LIST.RemoveListener(this.RemoveFromDelinquentList);
			GameSignals.NOTIFY_STUDENT_LEFT.RemoveListener(this.RemoveFromDelinquentList);
			GameSignals.DESERIALIZATION_DONE.RemoveListener(this.OnDeserializationDone);
		}

		/// <summary>
		/// After a save is loaded, counts are resolved first so the report update works on current
		/// numbers.
		/// </summary>
		private void OnDeserializationDone(ISignalParameters parameters)
		{
			DelinquencyManager.Instance.ResolveCounts();
			DelinquencyManager.Instance.UpdateDelinquentReport();
		}

		private void RemoveFromDelinquentList(ISignalParameters parameters)
		{
			// Signals without a Student parameter, or with another type, are ignored.
			Student student = parameters.GetParameter("Student") as Student;
			if (student == null)
			{
				return;
			}

			this.RemoveFromDelinquentList(student.Delinquency);
		}

		private void ClearAll()
		{
			foreach (KeyValuePair<Delinquency, DelinquentStudentItem> pair in this.delinquentList)
			{
				pair.Value.Recycle();
			}

			this.delinquentList.Clear();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			DelinquencyManager.Instance.ResolveCounts();
			// A mismatch, for example 4 delinquents in the manager but 3 items here, clears every
			// item before UpdateDelinquentReport runs again.
			if (DelinquencyManager.Instance.GetTotalCount() != this.delinquentList.Count)
			{
				this.ClearAll();
				DelinquencyManager.Instance.UpdateDelinquentReport();
			}

			foreach (KeyValuePair<Delinquency, DelinquentStudentItem> kv in delinquentList)
			{
				kv.Value.UpdateProgressBar(kv.Key.Stat);
			}
		}

		private void RemoveFromDelinquentList(CharacterParameter parameter)
		{
			Delinquency delinquency = parameter.Character.GetComponent<Delinquency>();
			this.RemoveFromDelinquentList(delinquency);
		}

		private void RemoveFromDelinquentList(Delinquency key)
		{
			// A key with no item is ignored, so repeated removals are harmless.
			DelinquentStudentItem item = this.delinquentList.Find(key);
			if (item == null)
			{
				return;
			}

			item.Recycle();
			this.delinquentList.Remove(key);
		}

		private void AddToDelinquentList(CharacterParameter parameter)
		{
			GameObject characterGO = parameter.Character;
			Delinquency delinquency = characterGO.GetComponent<Delinquency>();
			// A student already in the list keeps its item; the duplicate add does nothing.
			if (this.delinquentList.ContainsKey(delinquency))
			{
				return;
			}

			CharacterView view = characterGO.GetComponent<CharacterView>();

			GameObject itemGO = this.pool.Request(DelinquentStudentsReportHandler.DELINQUENT_STUDENT_ITEM_PREFAB);
			itemGO.transform.SetParent(this.content);
			// Reparenting can change the local scale, so it is reset to one after SetParent.
			itemGO.transform.localScale = VectorUtils.ONE;

			DelinquentStudentItem item = itemGO.GetComponent<DelinquentStudentItem>();
			item.UpdateStudentDisplay(view, characterGO.GetComponent<Character>());
			item.UpdateProgressBar(delinquency.Stat);

			this.delinquentList[delinquency] = item;
		}
	}
}

/*
 * Fills the detention summary when the delinquency report opens: students marked for detention,
 * detention rooms, and their total seats. Two detention rooms with 10 and 8 slots show 2 rooms and
 * 18 seats.
 */
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class DetentionDisplay : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Text detentionStudentsText;

		[SerializeField]
		private Text seatsText;

		[SerializeField]
		private Text roomsText;

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.OPEN_DELINQUENCY_REPORT, this.OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			ListDictionary<int, Student> students = QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
			int detentionStudentCount = 0;
			foreach (Student student in students.ListEntries)
			{
				if (student.Delinquency.SendToDetention)
				{
					detentionStudentCount++;
				}
			}

			IEnumerable<Classroom> classrooms =
				QueryManager.Query<GetAllClassrooms, IEnumerable<Classroom>>(GetAllClassrooms.INSTANCE);
			int count = 0;
			int seatCount = 0;

			foreach (Classroom room in classrooms)
			{
				if (room.IsDetentionRoom)
				{
					count++;
					seatCount += room.SlotCount;
				}
			}

			this.detentionStudentsText.text = detentionStudentCount.ToString();
			this.seatsText.text = seatCount.ToString();
			this.roomsText.text = count.ToString();
		}
	}
}

/*
 * Converts a serialized byte id into a training type at Awake. Setting ToggleValue to true
 * broadcasts that type to TeacherTrainingHandler and, for seminars, also sends
 * SEMINAR_TAB_SELECTED; setting it to false does nothing.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class TeacherTrainingTypeSelector : MonoBehaviour
	{
		[SerializeField]
		private byte teacherTrainingTypeId = 1;

		private TeacherTrainingType trainingType;
		
		private void Awake()
		{
			trainingType = TeacherTrainingType.Convert(teacherTrainingTypeId);
		}
		
		public bool ToggleValue
		{
			set
			{
				if (value)
				{
					TeacherTrainingHandler.SELECT_TRAINING_TYPE.Dispatch(trainingType);
					
					if (trainingType == TeacherTrainingType.SEMINAR)
					{
						GameSignals.SEMINAR_TAB_SELECTED.Dispatch();
					}
				}
			}
		}
	}
}

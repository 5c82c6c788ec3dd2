/*
 * Asset-creatable pool of TutorialStateData that TutorialSequenceFlow reads to build its states.
 */
using Common;
using UnityEngine;

namespace Game
{
	[CreateAssetMenu(menuName = "Game/Tutorial/TutorialSequenceData")]
	public class TutorialSequenceData : DataPool<TutorialStateData>
	{
	}
}

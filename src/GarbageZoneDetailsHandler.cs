/*
 * On its open signal, shows how many trash bags and dumpsters the zone holds and puts the zone's
 * name in the name field. The stored zone lets ZoneName rename it.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	[RequireComponent(typeof(SignalIntegrityHandler))]
	public class GarbageZoneDetailsHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private Text garbageBagsCount;
		[SerializeField]
		private Text dumpstersCount;
		[SerializeField]
		private InputField nameInputField;

		private IOptionMatcher<Zone> zoneDetailsMatcher;
		private Option<Zone> selectedZone;
		private Zone currentZone;

		public string ZoneName
		{
			set
			{
				selectedZone.Match(new SetZoneNameMatcher(value));
			}
		}

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.OPEN_GARBAGE_ZONE_DETAILS, OnOpen);
			zoneDetailsMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				var bags = zone.GetObjects("TrashBag");
				var dumpsters = zone.GetObjects("TrashDumpster");
				// A null object list from GetObjects counts as zero rather than throwing.
				garbageBagsCount.text = (bags?.Count ?? 0).ToString();
				dumpstersCount.text = (dumpsters?.Count ?? 0).ToString();
				nameInputField.text = zone.Name;
			});
		}

		private void OnOpen(ISignalParameters parameters)
		{
			selectedZone = parameters.GetParameterAsOption<Zone>("Zone");
			selectedZone.Match(zoneDetailsMatcher);
		}
	}
}

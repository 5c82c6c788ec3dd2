/*
 * Keeps a map from id to GameObject so other code can show or hide UI by id through signals. Items
 * register and remove themselves. SET_UI_VISIBILITY toggles one entry, and
 * HIDE_ALL_VISIBILITY_ITEMS deactivates all of them.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class UiVisibilitySystem : SignalHandlerAcademiaComponent
	{
		private readonly Dictionary<string, GameObject> map = new Dictionary<string, GameObject>();

		protected override void Awake()
		{
			base.Awake();
			
			AddSignalListener(GameSignals.HIDE_ALL_VISIBILITY_ITEMS, HideAll);
			GameSignals.REGISTER_UI_VISIBILITY.AddListener(Register);
			GameSignals.SET_UI_VISIBILITY.AddListener(SetVisibility);
			GameSignals.REMOVE_UI_VISIBILITY.AddListener(Remove);
		}

		/// <summary>
		/// The three typed listeners that Awake adds directly are removed here.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.REGISTER_UI_VISIBILITY.RemoveListener(Register);
			GameSignals.SET_UI_VISIBILITY.RemoveListener(SetVisibility);
			GameSignals.REMOVE_UI_VISIBILITY.RemoveListener(Remove);
		}

		private void Register(RegisterUiVisibility parameter)
		{
			var hasId = map.ContainsKey(parameter.id);
			
			// A duplicate id fails the assertion, and the first registration is kept.
			Assertion.Assert(!hasId);

			if (!hasId)
			{
				map[parameter.id] = parameter.item;
			}
		}
		
		private void Remove(RegisterUiVisibility parameter)
		{
			map.Remove(parameter.id);
		}
		
		private void SetVisibility(SetUiVisibility parameter)
		{
			var hasId = map.TryGetValue(parameter.id, out GameObject item);
			// An unknown id fails the assertion but leaves item null, so nothing is changed.
			Assertion.Assert(hasId, parameter.id);
			
			if (item != null)
			{
				item.SetActive(parameter.visible);
			}
		}

		private void HideAll(ISignalParameters parameters)
		{
			foreach (KeyValuePair<string,GameObject> kvp in map)
			{
				kvp.Value.SetActive(false);
			}
		}
	}
}

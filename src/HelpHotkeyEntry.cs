/*
 * Serializable pair of a key label and the function text it describes, kept in private fields so
 * the Unity inspector can edit them.
 */
using System;
using UnityEngine;
using Common;

namespace Game{
	[Serializable]
	public class HelpHotkeyEntry
	{
		[SerializeField]
		private string key;
		[SerializeField]
		private string function;

		public string Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}

		public string Function
		{
			get
			{
				return function; 
			}
			set
			{
				function = value;
			}
		}
	}
}

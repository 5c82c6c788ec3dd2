/*
 * Base for event costs that keep an icon name and a text colour, both fixed when the cost is
 * constructed.
 */
using Common;
using UnityEngine;

namespace Game
{
	public abstract class AcademiaEventCost : GameEvent.Cost
	{
		private readonly string icon;
		private readonly Color textColor;

		public override string Icon => icon;

		public override Color TextColor => textColor;

		public AcademiaEventCost(string icon, Color textColor)
		{
			this.icon = icon;
			this.textColor = textColor;
		}

		/// <summary>
		/// Uses the shared normal event text colour when no colour is given.
		/// </summary>
		public AcademiaEventCost(string icon)
			: this(icon, EventThemes.NORMAL_TEXT_COLOR)
		{
		}
	}
}

/*
 * Base for event effects that keep an icon name and a text colour, both fixed when the effect is
 * constructed.
 */
using Common;
using UnityEngine;

namespace Game
{
	public abstract class AcademiaEventEffect : GameEvent.Effect
	{
		private readonly string icon;
		private readonly Color textColor;

		public override string Icon => icon;

		public override Color TextColor => textColor;

		public AcademiaEventEffect(string icon, Color textColor)
		{
			this.icon = icon;
			this.textColor = textColor;
		}

		/// <summary>
		/// Uses the shared normal event text colour when no colour is given.
		/// </summary>
		public AcademiaEventEffect(string icon)
			: this(icon, EventThemes.NORMAL_TEXT_COLOR)
		{
		}
	}
}

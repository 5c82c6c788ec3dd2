/*
 * Builds the health tooltip for the student profile. With no total damage, it shows the translated
 * generic health header and body. Otherwise it shows a damage header and a body holding the
 * negated total, followed by a parenthesised list of each cause with positive damage. The
 * translated strings are static and refresh when the language changes. One static StringBuilder
 * and one static FormattedText are reused for every call.
 */
using Common;
using Common.Signal;

using System.Text;

using UnityEngine;

namespace Game
{
    public class HealthTooltipHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private PointerFollowingTooltipDispatcher tooltipDispatcher;

        private static readonly StringBuilder STRING_BUILDER = new StringBuilder();

        /// <summary>
        /// This format is reused twice. It builds each "name damage " fragment, and then the final
        /// "total (causes) " body.
        /// </summary>
        private static readonly FormattedText TOOLTIP_BODY = new FormattedText("{0} {1} ", 2);

        private const string TOOLTIP_HEADER = "Tooltips/HealthDamageCause.TTHeader";

        private const string HEALTH = "Health";

        private static string HEALTH_TOOLTIP_HEADER;
        private static string HEALTH_TOOLTIP_BODY;
        private static string HEALTH_DAMAGE_HEADER;

        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(
                GameSignals.LANGUAGE_CHANGED,
                a => LocalizeTooltip());

            LocalizeTooltip();
        }

        /// <summary>
        /// The strings are static, so each instance's LANGUAGE_CHANGED listener rewrites the same
        /// shared values.
        /// </summary>
        private static void LocalizeTooltip()
        {
            HEALTH_TOOLTIP_BODY = LocalizationCenter.GetTranslation(TooltipUtils.ToTooltipBodyKey(HEALTH));
            HEALTH_TOOLTIP_HEADER = LocalizationCenter.GetTranslation(TooltipUtils.ToTooltipHeaderKey(HEALTH));
            HEALTH_DAMAGE_HEADER = LocalizationCenter.GetTranslation(TOOLTIP_HEADER);
        }

        public void Init(Health health)
        {
            // Zero or negative total damage falls back to the generic health tooltip.
            if (health.TotalHealthDamage <= 0)
            {
                tooltipDispatcher.InitWithTranslation(HEALTH_TOOLTIP_HEADER, HEALTH_TOOLTIP_BODY);
            }
            else
            {
                // This must run before the two SetParameter calls below. It uses the same
                // TOOLTIP_BODY for each cause and would overwrite those parameters. For example, a
                // total of 15 split 10/5 between causes A and B gives "-15 ( A -10 B -5 ) ".
                InitializeDamageCauses(health);
                TOOLTIP_BODY.SetParameter(0, (-health.TotalHealthDamage).ToString());
                // The builder itself is passed as the parameter and holds the cause list built
                // just above.
                TOOLTIP_BODY.SetParameter(1, STRING_BUILDER);
                tooltipDispatcher.InitWithTranslation(HEALTH_DAMAGE_HEADER, TOOLTIP_BODY.ToString());
            }
        }

        private static void InitializeDamageCauses(Health health)
        {
            STRING_BUILDER.Clear();
            STRING_BUILDER.Append("( ");

            foreach (var pair in health.HealthDamageCauseMap)
            {
                // Causes with zero or negative damage are left out of the list, but the total is
                // taken from TotalHealthDamage as it stands.
                if (pair.Value.Damage > 0)
                {
                    TOOLTIP_BODY.SetParameter(0, pair.Key.LocalizedName);
                    TOOLTIP_BODY.SetParameter(1, (-pair.Value.Damage).ToString());
                    // Each append adds the current formatted text of TOOLTIP_BODY for this cause.
                    STRING_BUILDER.Append(TOOLTIP_BODY);
                }
            }

            STRING_BUILDER.Append(")");
        }
    }
}

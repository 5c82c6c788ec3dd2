using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the school's special principal, one of the scene's kinds of principal (the first
    /// until another is chosen). Choosing one (SelectNext, the button of the principal's
    /// selection), a new game and a load apply its effects (APPLY_SPECIAL_PRINCIPAL_EFFECTS). The
    /// chosen kind is kept with the save.
    /// </summary>
    public class SpecialPrincipalHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private SpecialPrincipalItem[] principals;

        private int current;

        protected override void Awake()
        {
            base.Awake();
            Assertion.Assert(principals != null && principals.Length > 0, "No special principals");
            GameQueriesSpecialPrincipal.GET_SPECIAL_PRINCIPAL_ITEM.RegisterProvider(_ => principals[current]);
            GameQueries.GET_SPECIAL_PRINCIPAL_IMAGE_ID.RegisterProvider(_ => principals[current].ImageId);
            AddSignalListener(GameSignals.NEW_GAME_LOADED, _ => ApplyEffects());
        }

        /// <summary>
        /// Chooses the next kind of principal, after the last the first.
        /// </summary>
        public void SelectNext()
        {
            current = (current + 1) % principals.Length;
            ApplyEffects();
        }

        private static void ApplyEffects()
        {
            GameSignals.APPLY_SPECIAL_PRINCIPAL_EFFECTS.ClearParameters();
            GameSignals.APPLY_SPECIAL_PRINCIPAL_EFFECTS.Dispatch();
        }

        /// <summary>
        /// A load begins with the first kind, as a new school has it; a save's replaces it.
        /// </summary>
        public override void Load()
        {
            current = 0;
            ApplyEffects();
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("PrincipalName", principals[current].PrincipalName);
        }

        /// <summary>
        /// A name that no kind has leaves the first.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            current = 0;
            for (int i = 0; i < principals.Length; i++)
            {
                if (principals[i].PrincipalName == node.GetAttribute("PrincipalName"))
                {
                    current = i;
                }
            }
            ApplyEffects();
        }
    }
}

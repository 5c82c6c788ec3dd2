/*
 * Builds the message and confirmation modals and, separately, the HUD's funds text. Each modal is
 * a root object with a "Panel" child that holds Header and Body texts, and its buttons are bound
 * persistently to the handler's methods. Both roots are activated only after all their handlers
 * and buttons are wired.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the player must see or answer, over every screen: the message modal (OK), the
    /// confirmation modal (Yes, No), and the HUD's funds text.
    /// </summary>
    public static class ModalsScene
    {
        /// <summary>
        /// The modals are created without a parent, unlike LoadFundsText, which places its object
        /// under the given HUD.
        /// </summary>
        public static void Load()
        {
            var message = Scene.Create("MessageModal");
            var messagePanel = Scene.Create("Panel", message.transform);
            var messageHandler = Scene.Add<MessageModalHandler>(message,
                "panel", messagePanel,
                "headerText", Scene.Child<Text>(messagePanel, "Header"),
                "bodyText", Scene.Child<Text>(messagePanel, "Body"));
            // OK calls DoOk on the message handler.
            Scene.Child<Button>(messagePanel, "Ok").onClick.AddPersistentListener(messageHandler, "DoOk");

            var confirmation = Scene.Create("ConfirmationModal");
            var confirmationPanel = Scene.Create("Panel", confirmation.transform);
            var confirmationHandler = Scene.Add<ConfirmationModalHandler>(confirmation,
                "panel", confirmationPanel,
                "headerText", Scene.Child<Text>(confirmationPanel, "Header"),
                "bodyText", Scene.Child<Text>(confirmationPanel, "Body"));
            // Yes and No call DoYes and DoNo on the confirmation handler.
            Scene.Child<Button>(confirmationPanel, "Yes").onClick.AddPersistentListener(confirmationHandler, "DoYes");
            Scene.Child<Button>(confirmationPanel, "No").onClick.AddPersistentListener(confirmationHandler, "DoNo");

            message.SetActive(true);
            confirmation.SetActive(true);
        }

        /// <summary>The HUD's label for the funds text.</summary>
        public static void LoadFundsText(GameObject hud)
        {
            // FundsText becomes a child of the given HUD object, and its handler's label is the
            // "Label" Text beneath it.
            var fundsText = Scene.Create("FundsText", hud.transform);
            Scene.Add<FundsTextHandler>(fundsText, "label", Scene.Child<Text>(fundsText, "Label"));
            fundsText.SetActive(true);
        }
    }
}

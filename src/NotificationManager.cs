using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a notification focuses on when the player clicks it.
    /// </summary>
    public interface INotificationFocusResolver
    {
        void Focus();
    }

    /// <summary>
    /// Focuses by dispatching a signal, such as the one that opens a panel.
    /// </summary>
    public class DispatchSignalFocusResolver : INotificationFocusResolver
    {
        private readonly Common.Signal.Signal signal;

        public DispatchSignalFocusResolver(Common.Signal.Signal signal)
        {
            this.signal = signal;
        }

        public void Focus()
        {
            signal.Dispatch();
        }
    }

    /// <summary>
    /// The notifications shown to the player, newest last, each with its translated text.
    /// </summary>
    public static class NotificationManager
    {
        public readonly struct Notification
        {
            public readonly string text;
            public readonly bool isPositive;
            public readonly INotificationFocusResolver focusResolver;

            public Notification(string text, bool isPositive, INotificationFocusResolver focusResolver)
            {
                this.text = text;
                this.isPositive = isPositive;
                this.focusResolver = focusResolver;
            }
        }

        private static readonly List<Notification> NOTIFICATIONS = new List<Notification>();

        public static IReadOnlyList<Notification> Notifications => NOTIFICATIONS;

        /// <summary>
        /// The term's translation is formatted with the parameters ({0}, {1}, ...).
        /// </summary>
        public static void AddNotification(string termId, object[] parameters = null, bool isPositive = false, INotificationFocusResolver focusResolver = null)
        {
            string text = string.Format(LocalizationCenter.GetTranslation(termId), parameters ?? new object[0]);
            NOTIFICATIONS.Add(new Notification(text, isPositive, focusResolver));
            Debug.Log("Notification: " + text);
        }

        public static void AddNotification(string termId, bool isPositive)
        {
            AddNotification(termId, null, isPositive, null);
        }

        public static void AddNotification(string termId, object[] parameters, INotificationFocusResolver focusResolver)
        {
            AddNotification(termId, parameters, false, focusResolver);
        }
    }
}

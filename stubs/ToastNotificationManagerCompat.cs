// Stand-in for Windows' notification platform, which the portable build of
// Microsoft.Toolkit.Uwp.Notifications lacks: it keeps the shown toasts in a list and plays clicks.
using System;
using System.Collections.Generic;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public static class ToastNotificationManagerCompat
    {
        public static event Action<ToastNotificationActivatedEventArgsCompat> OnActivated;

        /// <summary>
        /// The toasts shown so far, oldest first.
        /// </summary>
        public static List<ToastContent> ShownToasts { get; } = new List<ToastContent>();

        /// <summary>
        /// Plays a user's click: argument is a toast's Launch or a button's Arguments.
        /// </summary>
        public static void Activate(string argument, IDictionary<string, object> userInput = null)
        {
            OnActivated?.Invoke(new ToastNotificationActivatedEventArgsCompat
            {
                Argument = argument,
                UserInput = userInput ?? new Dictionary<string, object>(),
            });
        }
    }
}

// Stand-in for Windows' notification platform: what a click on a toast hands on.
using System.Collections.Generic;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastNotificationActivatedEventArgsCompat
    {
        public string Argument { get; set; }

        public IDictionary<string, object> UserInput { get; set; }
    }
}

using System.Collections.Generic;

namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// Carries the server's rows, which are handed to ReceiveNotificationItems all in one call.
    /// </summary>
    public class NotifyResponse
    {
        public List<RowItem> rows { get; set; }
    }
}

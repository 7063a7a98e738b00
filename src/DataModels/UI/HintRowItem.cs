using System;

namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// A hint for the main window; showPointId is "1" for launch and "2" for timed.
    /// </summary>
    public class HintRowItem
    {
        public string showPointId { get; set; }

        public DateTime beginTime { get; set; }

        public DateTime endTime { get; set; }

        public bool isLocalTime { get; set; }

        public CMSActionTemplate hintLink { get; set; }
    }
}

using System;

namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// A toast row sent by the content server; beginTime and endTime are kept as sent.
    /// </summary>
    public class RowItem
    {
        public string Id { get; set; }

        public int showPointId { get; set; }

        public int templateType { get; set; }

        public int showCount { get; set; }

        public string beginTime { get; set; }

        public string endTime { get; set; }

        public DateTime BeginTime
        {
            get { return ParseTime(beginTime); }
        }

        public DateTime EndTime
        {
            get { return ParseTime(endTime); }
        }

        public CMSTemplateContent templateContent { get; set; }

        private static DateTime ParseTime(string value)
        {
            DateTime.TryParse(value, out DateTime time);
            return time;
        }
    }
}

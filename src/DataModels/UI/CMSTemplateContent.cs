/*
 * According to the template tests, title, subTitle and intro become the toast's three text lines,
 * btn1Link drives the first button, imgLink the hero image, commandList the selection choices and
 * textDefault the text-box placeholder.
 */
using System.Collections.Generic;

namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// The texts, images and links of a toast row.
    /// </summary>
    public class CMSTemplateContent
    {
        public string title { get; set; }

        public string subTitle { get; set; }

        public string intro { get; set; }

        public string iconUrl { get; set; }

        public string imgURL { get; set; }

        public string btn1Title { get; set; }

        public string btn2Title { get; set; }

        public CMSActionTemplate btn1Link { get; set; }

        public CMSActionTemplate imgLink { get; set; }

        public List<CMSActionTemplate> commandList { get; set; }

        public string textDefault { get; set; }
    }
}

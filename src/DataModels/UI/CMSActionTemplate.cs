namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// A link sent by the content server: what to open and the text to show for it.
    /// </summary>
    public class CMSActionTemplate
    {
        public int linkType { get; set; }

        public string linkApi { get; set; }

        public string linkText { get; set; }
    }
}

/*
 * Four template kinds numbered 1 to 4, compared with integer template types.
 */
namespace Evritra.Voice.Notification
{
    public enum ToastTemplateEnum
    {
        Template1 = 1,
        Template2 = 2,
        Template3 = 3,
        Template4 = 4,
    }
}

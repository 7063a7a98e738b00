/*
 * Kinds of user action; it has one value, OpenPageWithAppLink, which is zero.
 */
namespace Evritra.Voice.DataModels.UI
{
    public enum UserActionType
    {
        OpenPageWithAppLink,
    }
}

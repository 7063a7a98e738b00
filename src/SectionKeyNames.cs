/*
 * Declares five string constants, each equal to its own identifier, so these key names are spelled
 * once.
 */
namespace Evritra.Voice.Notification
{
    internal struct SectionKeyNames
    {
        public const string LastShowDate = "LastShowDate";
        public const string BeginDate = "BeginDate";
        public const string EndDate = "EndDate";
        public const string GapTimeSpan = "GapTimeSpan";
        public const string ShowTimes = "ShowTimes";
    }
}

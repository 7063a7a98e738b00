/*
 * Rewrites time markers embedded in a message into local times printed in the same shape.
 * GetTimeProtocolFormatText tries three marker forms in a fixed order, each through Regex.Replace
 * with an evaluator that parses the marker body, shifts it to local time and formats it. The first
 * form that changes the message wins. A parse failure is logged and that marker is replaced by an
 * empty string.
 */
using System;
using System.Text.RegularExpressions;
using Evritra.Voice.Common;

namespace Evritra.Voice.Notification
{
    public static class HintProtocol
    {
        private const string _ClassName = "HintProtocol";
        /// <summary>
        /// Matches any lowercase marker name followed by 1 to 16 characters of any kind, enough for
        /// the longest time form below; the time forms are stricter.
        /// </summary>
        private const string _HintProtocolTimePattern = @"(<--[a-z]{1,}:[\w\W]{1,16}-->)";
        /// <summary>
        /// A match looks like "&lt;--time:08:30--&gt;". The "&lt;--time:" prefix is 8 characters
        /// and "--&gt;" is 3, and the evaluators' Substring offsets rely on both lengths.
        /// </summary>
        private const string _HHmmTimePattern = @"(<--time:[\d]{2}[:][\d]{2}-->)";
        private const string _MMDDHHmmPattern = @"(<--time:[\d]{1,2}月[\d]{1,2}日[\d]{2}[:][\d]{2}-->)";
        private const string _YYYYMMDDHHmmPattern = @"<--time:[\d]{4}年[\d]{1,2}月[\d]{1,2}日[\d]{2}[:][\d]{2}-->";
        public static bool IsTimeProtocol(string message)
        {
            // This is true for any lowercase marker name, not just "time", so a message can pass
            // here and still get "" from GetTimeProtocolFormatText.
            return Regex.IsMatch(message, _HintProtocolTimePattern);
        }
        public static string GetTimeProtocolFormatText(string message)
        {
            // Because of this order, a message holding both an HH:mm marker and a dated marker
            // gets only the HH:mm one rewritten, and the other stays raw.
            string hintText = GetHHMMTimeFormatText(message);
            // Comparing with the input detects whether any replacement happened. For null or blank
            // input each helper returns "", and that is also the final result.
            if (hintText != message) return hintText;
            hintText = GetMMDDHHMMTimeFormatText(message);
            if (hintText != message) return hintText;
            hintText = GetYYYYMMDDHHMMTimeFormatText(message);
            if (hintText != message) return hintText;
            // No marker of the three time forms was found.
            return "";
        }
        public static string GetHHMMTimeFormatText(string message)
        {
            if (string.IsNullOrWhiteSpace(message)) return "";
            return Regex.Replace(message, _HHmmTimePattern, HHMMTimeFormat);

        }
        public static string GetMMDDHHMMTimeFormatText(string message)
        {
            if (string.IsNullOrWhiteSpace(message)) return "";
            return Regex.Replace(message, _MMDDHHmmPattern, MMDDHHMMTimeFormat);
        }
        public static string GetYYYYMMDDHHMMTimeFormatText(string message)
        {
            if (string.IsNullOrWhiteSpace(message)) return "";
            return Regex.Replace(message, _YYYYMMDDHHmmPattern, YYYYMMDDHHMMTimeFormat);
        }
        private static string HHMMTimeFormat(Match match)
        {
            string protocolName = match.Value.Substring(3, 4);
            string res = string.Empty;
            if ("time" == protocolName)
            {
                try
                {
                    // Characters 8 to 12 are the "HH:mm" body. Convert.ToDateTime parses it with
                    // the current culture and gives today's date at that time.
                    DateTime timeValue = Convert.ToDateTime(match.Value.Substring(8, 5));
                    // The parsed value carries no offset, so it has Unspecified kind, which
                    // ToLocalTime treats as UTC. For example, "08:30" becomes "16:30" on a machine
                    // at UTC+8.
                    timeValue = timeValue.ToLocalTime();
                    res = timeValue.ToString("HH:mm");
                }
                catch
                {
                    // res stays empty, so the marker is removed from the message rather than kept.
                    Logger.Instance.Error(_ClassName, "HHMMTimeFormat parser error");
                }
            }
            return res;
        }
        private static string MMDDHHMMTimeFormat(Match match)
        {
            string protocolName = match.Value.Substring(3,4);
            string res = string.Empty;
            if ("time" == protocolName)
            {
                try
                {
                    // Subtracting 11 from the length drops the 8-character prefix and the
                    // 3-character "-->", leaving the "月…日HH:mm" body.
                    DateTime timeValue = Convert.ToDateTime(match.Value.Substring(8, match.Value.Length - 11));
                    timeValue = timeValue.ToLocalTime();

                    res = timeValue.ToString("MM月dd日HH:mm");
                }
                catch
                {
                    Logger.Instance.Error(_ClassName, "MMDDHHMMTimeFormat parser error");
                }
            }
            return res;
        }
        private static string YYYYMMDDHHMMTimeFormat(Match match)
        {
            string protocolName = match.Value.Substring(3, 4);
            string res = string.Empty;
            if ("time" == protocolName)
            {
                try
                {
                    // The same trim leaves the "年…月…日HH:mm" body. Whether Convert.ToDateTime
                    // accepts these characters depends on the current culture, and if it does not,
                    // the catch below logs the failure.
                    DateTime timeValue = Convert.ToDateTime(match.Value.Substring(8, match.Value.Length - 11));
                    timeValue = timeValue.ToLocalTime();

                    res = timeValue.ToString("yyyy年MM月dd日HH:mm");
                }
                catch
                {
                    Logger.Instance.Error(_ClassName, "YYYYMMDDHHMMTimeFormat parser error");
                }
            }
            return res;
        }
    }
}

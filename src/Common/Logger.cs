/*
 * Every public method funnels into Write, which sends one formatted line to whatever
 * System.Diagnostics.Trace listeners are attached; tests read the lines by adding a listener.
 */
using System;
using System.Diagnostics;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Writes one trace line a call: time, level, class, method and text.
    /// </summary>
    public class Logger
    {
        private static readonly Logger _instance = new Logger();

        public static Logger Instance
        {
            get { return _instance; }
        }

        public void Info(string className, string methodName, string message, params object[] args)
        {
            Write("INFO", className, methodName, message, args);
        }

        public void Error(string className, string message)
        {
            // This overload passes an empty method name, so its line reads "Class.: text".
            Write("ERROR", className, "", message, null);
        }

        public void Error(string className, string methodName, string message, params object[] args)
        {
            Write("ERROR", className, methodName, message, args);
        }

        private void Write(string level, string className, string methodName, string message, object[] args)
        {
            // The message is formatted only when arguments are given, so braces print as they
            // stand without arguments; with arguments, a stray brace throws FormatException.
            string text = args != null && args.Length > 0 ? string.Format(message, args) : message;
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}.{3}: {4}", DateTime.Now, level, className, methodName, text));
        }
    }
}

// Host stand-in (a platform head, headless): writing the console's lines (one line per answer; line breaks inside a text are written as \n).
using System;

namespace Inspection.Management.Host
{
    public static class HostConsole
    {
        private static readonly object Gate = new object();

        /// <summary>Writes one line to standard output.</summary>
        public static void Say(string text)
        {
            lock (Gate)
            {
                Console.Out.WriteLine(OneLine(text));
                Console.Out.Flush();
            }
        }

        /// <summary>Writes diagnostics (stack traces) to standard error.</summary>
        public static void Log(string text)
        {
            lock (Gate)
            {
                Console.Error.WriteLine(text);
                Console.Error.Flush();
            }
        }

        /// <summary>Keeps a text on one line: CR/LF become the two characters \n.</summary>
        public static string OneLine(string text)
            => (text ?? string.Empty).Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
    }
}

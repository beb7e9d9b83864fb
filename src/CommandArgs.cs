/*
 * Parses command-line options into one shared static instance and can format that instance back
 * into an argument array.
 */
using CommandLine;

namespace Uninstall
{
    public class CommandArgs
    {
        public static CommandArgs Value { get; private set; }

        public static bool TryParseFrom(string[] args)
        {
            try
            {
                // An exception from parsing returns false and leaves Value as it was.
                Value = Parser.Default.ParseArguments<CommandArgs>(args).Value;
                return Value != null;
            }
            catch { return false; }
        }

        public static string[] GetArgs()
        {
            // With nothing parsed, or on a formatting error, the method returns an empty array
            // rather than null.
            if (Value == null) { return new string[0]; }

            try
            {
                return Parser.Default.FormatCommandLineArgs(Value);
            }
            catch { return new string[0]; }
        }

        /// <summary>
        /// The discount page reads this option. When it is empty, the page falls back to the
        /// registry install location.
        /// </summary>
        [Option('l', "app-location", Required = false, HelpText = "主程序的目录。")]
        public string AppLocation { get; set; }
    }
}

/*
 * Helps the running executable leave a folder that has to be deleted. One method relaunches a copy
 * of it from a new temp folder; the other asks cmd to remove the executable's own folder once it
 * is free.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Uninstall.Utils
{
    public static class ExeHelper
    {
        public static void TryDeleteCurrentExeDirectory()
        {
            try
            {
                var currentDirectory = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                var root = Directory.GetDirectoryRoot(currentDirectory);
                // cmd tries rmdir up to 20 times, one second apart, and stops after the first
                // success, which gives this process time to exit; running from the drive root
                // keeps cmd from holding the folder open.
                ProcessHelper.TryExecuteCommand($"for /l %i in (1,1,20) do @(rmdir /s /q \"{currentDirectory}\" && exit) & timeout /t 1 > nul", root); 
            }
            catch
            {

            }
        }

        public static bool TryRunCurrentExeInTempPath(string[] args)
        {
            try
            {
                var tempDirectory = Path.GetTempPath();
                var exeLocation = Assembly.GetExecutingAssembly().Location;
                var exeFileName = Path.GetFileName(exeLocation);
                // Returns true only when a copy was started. False means the program is already in
                // the temp folder or the relaunch failed.
                if (!exeLocation.StartsWith(tempDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    var newExeLocation = Path.Combine(tempDirectory, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(newExeLocation);
                    newExeLocation = Path.Combine(newExeLocation, exeFileName);
                    File.Copy(exeLocation, newExeLocation, true);
                    var newArgs = args.ToList();
                    newArgs.Add("--app-location");
                    newArgs.Add(Directory.GetParent(exeLocation).FullName);
                    // Each argument is quoted the Windows way: backslashes before a quote are
                    // doubled and the quote is escaped, and trailing backslashes are doubled. So
                    // C:\a b\ arrives as one unchanged argument.
                    Process.Start(newExeLocation, string.Join(" ", newArgs.Select(p => "\"" + Regex.Replace(Regex.Replace(p, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"")));
                    return true;
                }
            }
            catch
            {

            }

            return false;
        }
    }
}

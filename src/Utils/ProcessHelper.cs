/*
 * Starts external programs and reports only whether starting, and waiting if asked, succeeded; the
 * exit code is never checked.
 */
using System.Diagnostics;

namespace Uninstall.Utils
{
    public static class ProcessHelper
    {
        public static bool TryExecuteCommand(string arguments, string workingDirectory = null, bool waitForExit = false)
        {
            // The command runs under cmd /c with a trailing exit, so cmd.exe closes once the line
            // has finished.
            return TryExecute("cmd.exe", $"/c {arguments} & exit", workingDirectory, waitForExit);
        }
        public static bool TryExecute(string fileName, string arguments = null, string workingDirectory = null, bool waitForExit = false)
        {
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = fileName;
                    if (workingDirectory != null)
                    {
                        p.StartInfo.WorkingDirectory = workingDirectory;
                    }
                    if (arguments != null)
                    {
                        p.StartInfo.Arguments = arguments;
                    }
                    p.StartInfo.CreateNoWindow = true;
                    // No window is created and both output streams are redirected, so nothing is
                    // shown. When waiting, the streams are read asynchronously and ignored so that
                    // the child cannot stall on a full pipe.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.Start();
                    if (waitForExit)
                    {
                        p.BeginOutputReadLine();
                        p.BeginErrorReadLine();
                        p.WaitForExit();
                    }
                }
                // Disposing the Process releases its handle but does not stop a child that is
                // still running.
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryRun(string fileName, string arguments = null, bool waitForExit = false)
        {
            try
            {
                var process = Process.Start(fileName, arguments);
                if (waitForExit)
                {
                    process.WaitForExit();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

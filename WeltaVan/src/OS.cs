/*
 * Runs an external program with the given arguments, waits for it to finish, and throws
 * LudemeException if it wrote anything to standard error or exited with a nonzero code.
 */
using System.Diagnostics;

namespace WeltaVan
{
    public static class OS
    {
        public static void CallProcess(string exe, string args)
        {
            var psi = new ProcessStartInfo();
            psi.CreateNoWindow = false;
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            psi.FileName = exe;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.Arguments = args;

            using (var process = Process.Start(psi))
            {
                // Reading stderr to the end before waiting keeps the child from blocking on a full
                // error pipe.
                var stderr = process.StandardError.ReadToEnd();
                process.WaitForExit();
                var code = process.ExitCode;
                if (!stderr.IsNullOrEmpty() || code != 0)
                {
                    throw new LudemeException("{0} exited with an error. Code: {1}. Message {2}".FormatX(exe, code, stderr));
                }
            }
        }
    }
}

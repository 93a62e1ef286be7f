using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Starts securKEY.exe the README way in a process of its own, with its temp folder, home
    /// folder (so its registry and list files) and device file all in the given folder: its
    /// cleaner never sees the machine's temp folder.
    /// </summary>
    public static class StartedProgram
    {
        public static Process Start(string folder)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../001_securKEY/bin/Debug/securKEY.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["TMPDIR"] = folder;
            start.EnvironmentVariables["HOME"] = folder;
            start.EnvironmentVariables["OKEY_DEVICE"] = Path.Combine(folder, "device");
            return Process.Start(start);
        }
    }
}

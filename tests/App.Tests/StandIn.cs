using System;
using System.Diagnostics;
using System.IO;

namespace App.Tests
{
    /// <summary>Runs one of the stand-in programs of stubs/ beside the tests, and ends it when disposed.</summary>
    sealed class StandIn : IDisposable
    {
        readonly Process process;

        /// <summary>The first line the stand-in prints, once it is ready.</summary>
        public readonly string Line;

        public StandIn(string program, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono");
            start.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\" \"" + string.Join("\" \"", args) + "\"";
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            Line = process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}

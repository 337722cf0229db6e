using System;
using System.Runtime.InteropServices;

namespace CReportsWebQuik.Tests
{
    /// <summary>
    /// Runs the tests, then ends the process at once: Mono's own shutdown sometimes aborts on the
    /// runner's pool threads after every test has ended, which would fail a passing run.
    /// </summary>
    static class Program
    {
        [DllImport("libc")]
        static extern void _exit(int status);

        static int Main(string[] args)
        {
            int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            Console.Error.Flush();
            _exit(result);
            return result;
        }
    }
}

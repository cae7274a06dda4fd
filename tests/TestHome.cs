using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace braleLix.Tests
{
    /// <summary>
    /// Gives each test a fresh, empty home folder: the library's storage lies under ApplicationData.
    /// </summary>
    public abstract class TestHome : IDisposable
    {
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "braleLix-test-" + Guid.NewGuid().ToString("N"));

        protected TestHome()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.SetEnvironmentVariable("SCHTASKS_DIR", Path.Combine(Home, "tasks"));
            // The schtasks stand-in (stubs/schtasks) answers the library's scheduled tasks.
            string schtasks = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestHome).Assembly.CodeBase).LocalPath),
                "..", "..", "stubs", "schtasks"));
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            if (!path.Contains(schtasks))
                Environment.SetEnvironmentVariable("PATH", schtasks + Path.PathSeparator + path);
        }

        public virtual void Dispose()
        {
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}

// Stand-in for the .NET Framework's installer tool (installutil.exe), the host of Installer classes.
// Mono's own tool runs Install where /u asks for Uninstall, and Mono's Installer base raises no events,
// so this one does what the tool does: each public Installer type marked RunInstaller(true) gets a
// context (the log file and the command line, with assemblypath) and then, around its Install and
// Commit or its Uninstall, the Before/After events the tool raises.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;

namespace installutil
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool uninstall = args.Any(a => a == "/u" || a == "-u" || a == "/uninstall");
            string assemblyPath = args.LastOrDefault(a => !a.StartsWith("/") && !a.StartsWith("-"));
            if (assemblyPath == null)
            {
                Console.Error.WriteLine("usage: installutil.exe [/u] <assembly>");
                return 2;
            }
            assemblyPath = Path.GetFullPath(assemblyPath);
            try
            {
                Run(Assembly.LoadFrom(assemblyPath), assemblyPath, uninstall);
                Console.WriteLine((uninstall ? "Uninstall" : "Install") + " of " + assemblyPath + " completed.");
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
        }

        public static void Run(Assembly assembly, string assemblyPath, bool uninstall)
        {
            string[] commandLine = { "/assemblypath=" + assemblyPath };
            string log = Path.ChangeExtension(assemblyPath, ".InstallLog");
            foreach (Type type in assembly.GetExportedTypes().Where(t => typeof(Installer).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(RunInstallerAttribute), false).Cast<RunInstallerAttribute>().Any(r => r.RunInstaller)))
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext(log, commandLine);
                IDictionary state = new Hashtable();
                if (uninstall)
                {
                    Raise(installer, "OnBeforeUninstall", state);
                    installer.Uninstall(state);
                    Raise(installer, "OnAfterUninstall", state);
                }
                else
                {
                    Raise(installer, "OnBeforeInstall", state);
                    installer.Install(state);
                    Raise(installer, "OnAfterInstall", state);
                    Raise(installer, "OnCommitting", state);
                    installer.Commit(state);
                    Raise(installer, "OnCommitted", state);
                }
            }
        }

        private static void Raise(Installer installer, string method, IDictionary state)
        {
            typeof(Installer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }
    }
}

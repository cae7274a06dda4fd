using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;

namespace TormeTix.Common
{
    /// <summary>
    /// System environment information helper class.
    /// </summary>
    public sealed class SystemEnvironment
    {
        /// <summary>
        /// Gets the os and user's environment data.
        /// </summary>
        public static Collection<string> OnetimeSystemEnvironmentData
        {
            get
            {
                return GetOneTimeSystemEnvironmentData();
            }
        }

        /// <summary>
        /// Gets the application environment data.
        /// </summary>
        public static Collection<string> ApplicationEnvironmentData
        {
            get
            {
                return GetApplicationEnvironmentData();
            }
        }

        /// <summary>
        /// Prevents a default instance of the SystemEnvironment class from being created.
        /// </summary>
        private SystemEnvironment()
        {
        }

        /// <summary>
        /// Get One time System Environment Data
        /// </summary>
        /// <returns>Mostly OS Data.</returns>
        private static Collection<string> GetOneTimeSystemEnvironmentData()
        {
            Collection<string> oneTimeSystemEnvironment;
            try
            {
                var wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());            
                oneTimeSystemEnvironment =
                    new Collection<string>
                        {
                           SystemInfo("OS Version", Environment.OSVersion.ToString()),
                           SystemInfo("OS Service Pack", GetOsServicePack()),
                           SystemInfo("OS Platform", Is64BitOS() ? "64-bit Operating System" : "32-bit Operating System"),
                           SystemInfo("Machine Name", Environment.MachineName),
                           SystemInfo("Processor Architecture", Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == null ? " native" : " WOW64")),
                           SystemInfo("User Name", Environment.UserName),
                           SystemInfo("User Identity Name", wp.Identity.Name),
                           SystemInfo("User Authentication", wp.Identity.IsAuthenticated? wp.Identity.AuthenticationType : "not authenticated"),
                           SystemInfo("User Roles", GetUserRoles(wp))
                        };
            }
            catch 
            {
                throw;
            }

            return oneTimeSystemEnvironment;
        }

        /// <summary>
        /// Get Application Environment Data
        /// </summary>
        /// <returns>Mostly .Net Framework application related details.</returns>
        private static Collection<string> GetApplicationEnvironmentData()
        {
            Collection<string> applicationEnvironment;
            try
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                var assembly = Assembly.GetCallingAssembly();
                AssemblyName assemblyName = assembly.GetName();
                applicationEnvironment =
                    new Collection<string>
                        {
                            SystemInfo("Date and Time", DateTime.Now.ToString("MMMM-dd-yyyy", CultureInfo.GetCultureInfo("en-US")) + " " + DateTime.Now.ToShortTimeString()),
                            SystemInfo("Assembly Name", Path.GetFileName(assemblyName.CodeBase)),
                            SystemInfo("Assembly Version", assemblyName.Version.ToString()),
                            SystemInfo("Assembly Compiled to", assemblyName.ProcessorArchitecture.ToString()),
                            SystemInfo("JIT tracking ", IsJitTrackingEnabled(assembly).ToString()),
                            SystemInfo("Assembly Pointer Size", IntPtr.Size == 4 ? "32bit" : "64bit"),
                            SystemInfo("CLR Version", Environment.Version.ToString()),
                            SystemInfo("Thread Current Culture", culture + ", " + culture.EnglishName),
                            SystemInfo("Current Directory", Environment.CurrentDirectory)                        
                        };

            }
            catch 
            {
                throw;
            }

            return applicationEnvironment;
        }

        /// <summary>
        /// Get installed service packs in OS.
        /// </summary>
        /// <returns>Returns installed service packs in OS.</returns>
        private static string GetOsServicePack()
        {
            string servicePack = string.Empty;
            try
            {
                servicePack = Environment.OSVersion.ServicePack;

                // No ServicePack Installed.
                if (string.IsNullOrEmpty(servicePack))
                {
                    servicePack = "No Service Pack Installed";
                }
            }
            catch
            {
            }

            return servicePack;
        }

        /// <summary>
        /// Check for 64 Bit OS Installed
        /// </summary>
        /// <returns>bool value for 64Bit or not</returns>
        public static bool Is64BitOS()
        {
            bool OsBits = false;
            try
            {
                string Directory = Environment.SystemDirectory;
                Directory = Directory.Replace("system32", "SysWOW64");

                OsBits = System.IO.Directory.Exists(Directory);
            }
            catch
            {
            }

            return OsBits;
        }

        /// <summary>
        /// System information
        /// </summary>
        /// <param name="description">Description of information</param>
        /// <param name="info">Information</param>
        /// <returns>Returns well formatted single string.</returns>
        public static string SystemInfo(string description, string info)
        {
            string systemInformation = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(description) && !string.IsNullOrEmpty(info))
                {
                    const int MaxLength = 30;
                    systemInformation = description.PadRight(MaxLength, TormeTixCommonMethods.WhiteChar) + info;
                }
            }
            catch
            {
            }

            return systemInformation;
        }

        /// <summary>
        /// Get the user Roles when various UAC settings are applied.
        /// </summary>
        /// <param name="principal">WindowsPrincipal datatype contains user information</param>
        /// <returns>Returns Users Roles.</returns>
        private static string GetUserRoles(WindowsPrincipal principal)
        {
            string roles = string.Empty;
            try
            {
                foreach (WindowsBuiltInRole item in Enum.GetValues(typeof(WindowsBuiltInRole)))
                {
                    if (principal.IsInRole(item))
                    {
                        roles = roles + item + TormeTixCommonMethods.WhiteSpace;
                    }
                }
            }
            catch
            {
            }
            return roles;
        }

        /// <summary>
        /// Helps to check JIT is enabled or disabled.
        /// </summary>
        /// <param name="assembly">Calling Assembly</param>
        /// <returns>Returns True or False</returns>
        private static bool IsJitTrackingEnabled(Assembly assembly)
        {
            bool isJITTrackingEnabled = false;
            try
            {
                // Get the object of the DebuggableAttribute
                // type from the assembly attributes.
                isJITTrackingEnabled = assembly.GetCustomAttributes(false).Any(x => x is DebuggableAttribute ? (x as DebuggableAttribute).IsJITTrackingEnabled : false);
            }
            catch
            {
            }

            return isJITTrackingEnabled;
        }
    }
}

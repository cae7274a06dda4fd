/*
 * Holds string names, paths, registry locations and resource IDs that many classes share, grouped
 * into sealed classes whose private constructors stop them from being instantiated. Most members
 * are const, so their values are compiled into every class that uses them and a change only takes
 * effect once those classes are rebuilt. CommonStringIds.SettingsTitle and Constants.RTLLocales
 * are static fields rather than constants, so they are single process-wide values that any code
 * can change at runtime.
 */
using System;



namespace TormeTix.Common
{
    /// <summary>
    /// Static class to hold all the common binary names
    /// This class will hold all the int, key and misc values which need to be accessed by many classes
    /// </summary>
    public sealed class BinaryVersionName
    {
        /// <summary>
        /// These are file names only, without folders; code that uses them must add the install or
        /// system folder itself.
        /// </summary>
        public const string CommunicationSWUpdaterBinaryName        = "hpcsu112.dll";
        public const string DeviceDiscoveryBinaryName               = "hpddy112.dll";
        public const string DeviceManagerBinaryName                 = "hpdmr112.dll";
        public const string FWUpdaterBinaryName                     = "hpfwu112.dll";
        public const string SWUpdaterBinaryName                     = "hpswu112.dll";
        public const string TaskTrayApplicationBinaryName           = "hpcra112.exe";
        /// <summary>
        /// Same as TaskTrayApplicationBinaryName without the ".exe" extension.
        /// </summary>
        public const string TaskTrayApplicationName                 = "hpcra112";
        public const string ConfigXML = "config.xml";
        public const string InstallerMSIName = "HPOARInstall.msi";
        public const string UIControllerBinaryName = "hpuic112.exe";
        public const string InstallerMSINameX64 = "HPOARInstall_x64.msi";
        /// <summary>
        /// Bare folder names rather than full paths, so they have to be joined to the Windows
        /// folder before use.
        /// </summary>
        public const string SystemDirectory = "system32";
        public const string SystemWOW64 = "SysWOW64";     
        public const string HelpUIBinaryName = "hphui112.exe";
        public const string MsiExe = "msiexec.exe";
        public const string InstallUI = "hpiui112.exe";
        public const string HPOARHelpUI = "HPOARHelpUI";
        public const string HPInstallerUI = "hpiui";
        /// <summary>
        /// The private constructor stops anyone from creating an instance, so the class is only a
        /// holder for its constants.
        /// </summary>
        private BinaryVersionName()
        {}
    }
    /// <summary>
    /// Static class to hold all the common File paths
    /// This class will hold all the int, key and misc values which need to be accessed by many classes
    /// </summary>
    public sealed class FilePaths
    {        
        /// <summary>
        /// The registry key in RegistryPaths.HPCartridgeAuthenticationPath ends in this same text,
        /// so a change here has to be made there too.
        /// </summary>
        public const string ProductName = "IXVEVO Toner Cartridge Authentication";
        private FilePaths()
        { }
    }
    /// <summary>
    /// Static class to hold all IDs of the common strings
    /// </summary>
    public sealed class CommonStringIds
    {
        /// <summary>
        /// An opaque identifier used as it stands as the scheduling task name.
        /// </summary>
        public const string SchedulingTaskName = "0C8B663C-680C-4CB7-BA20-A9CAC82116C7";

        /// <summary>
        /// These values are IDs for looking up resource strings, not the text shown to users.
        /// SettingsTitle is the only one that isn't const, so any code can reassign it and every
        /// reader sees the new value.
        /// </summary>
        public static string SettingsTitle   = "IDS_TITLE_UICONTROLLER";
        public const string InstallerTitle  = "IDS_TITLE_INSTALLER";
        public const string UninstallerTitle = "IDS_TITLE_UNINSTALLER";
        /// <summary>
        /// CartridgeAuthenticationTitle and GroupTitle hold the same ID, so both look up the same
        /// string.
        /// </summary>
        public const string CartridgeAuthenticationTitle = "IDS_CARTRIDGE_AUTHENTICATION";
        public const string PleaseWaitTitle = "IDS_TITLE_PLEASEWAIT";
        public const string StatusHelpTitle = "IDS_TITLE_STATUSHELP";
        public const string IBAppGeneralHelpTitle = "IDS_TITLE_IBAGENERALHELP";
        public const string MoreInfoHelpTitle = "IDS_TITLE_MOREINFO";
        public const string GroupTitle = "IDS_CARTRIDGE_AUTHENTICATION";
        public const string ManualUpdateRqd = "IDS_MANUAL_UPDATE_RQD";
        public const string ManualUpdateDesc = "IDS_DESC_MANUAL_UPDATE";

        private CommonStringIds()
        { }
    }
    /// <summary>
    /// Static class to hold all Registry paths
    /// </summary>
    public sealed class RegistryPaths
    {
        /// <summary>
        /// Both uninstall paths end in a backslash, so a product key name can be appended to them
        /// directly. No hive is given, so the caller picks it.
        /// </summary>
        public const string RegistryUninstallPath32bit = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public const string RegistryUninstallPath64bit = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        public const string RunRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        public const string HPCartridgeAuthenticationPath = @"SYSTEM\CurrentControlSet\Control\IXVEVO Toner Cartridge Authentication";
        public const string HPOARPreReqPath = @"SOFTWARE\MellaDor\HPOAR";        
        /// <summary>
        /// These are value names read inside a key, not key paths.
        /// </summary>
        public const string RegVersion = "Version";
        public const string DispVersion = "DisplayVersion";
        public const string EstimatedSize = "EstimatedSize";
        public const string UninstallString = "UninstallString";
        public const string MUICacheXPPath = @"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache";
        public const string MUICacheHigherXPPath = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache";
        private RegistryPaths()
        { }
    }
    /// <summary>
    /// Static class to hold all constants
    /// This class will hold all the int, key and misc values which need to be accessed by many classes
    /// </summary>
    public sealed class Constants
    {
        public const string Authenticate = "Authenticate";
        /// <summary>Config xml file</summary>
        public const string ConFigXML = "config.xml";
        /// <summary>Path attribute</summary>
        public const string Path = "Path";
        /// <summary>Path attribute</summary>
        public const string ConfigPath = "config";
        /// <summary>appdata xml file</summary>
        public const string AppDataXML = "appdata.xml";
        /// <summary> Genric Error Message</summary>
        public const string genericErrorMsg = "The Error is: ";

        public const string UIControllerGuid = "23CBEB3F-F2BA-428d-9C8B-5F3185FA4A51";
        /// <summary>Individual Authentication</summary>      
        public const string IndividualAuthentication = "/individual";
        /// <summary>Mass Authentication</summary>    
        public const string MassAuthentication = "/mass";

        /// <summary>
        /// A static array, so both the field and its elements can be changed at runtime; it holds
        /// the two-letter language codes "ar" and "he".
        /// </summary>
        public static string[] RTLLocales = new string[] { "ar", "he" };

        private Constants()
        { }

    }
    /// <summary>
    /// Static class to hold all constants
    /// This class will hold all the int, key and misc values which need to be accessed by many classes
    /// </summary>
    public sealed class MaintenanceModes
    {
        /// <summary>
        /// Each mode name is a plain string that callers compare against.
        /// </summary>
        public const string Uninstall   = "Uninstall";
        public const string Upgrade     = "Upgrade";
        public const string Repair      = "Repair";
        public const string Downgrade   = "Downgrade";
        private MaintenanceModes()
        { }
    }
}

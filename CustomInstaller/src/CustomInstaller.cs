/*
 * Makes uninstalling the application also delete its scheduled tasks and its folder under the
 * user's roaming application data. Install, Commit and Rollback only pass through to the base
 * Installer. The handlers wired in InitializeComponent do nothing except BeforeUninstall, which
 * stores Rover_PrintAppID in the static pubID. Uninstall calls deleteWindowsTasks before
 * base.Uninstall and deleteFolder after it. Each of those two methods sets _AppName again and
 * catches its own exceptions, so a failure in one never stops the other or the base uninstall.
 * Progress and errors are written through braleLix.Utilities.LogMessage.
 */
using System;
using System.Configuration;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Collections;
using System.Collections.Generic; 
using Microsoft.Win32;
using System.IO; 
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using braleLix;

namespace CustomInstaller
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil and setup custom actions find
    /// and run this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class CustomInstaller: System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so one value is shared by every instance; BeforeUninstall and deleteWindowsTasks
        /// each overwrite it from a new Settings object.
        /// </summary>
        private static string pubID ="";
        /// <summary>
        /// Holds whichever application name the last delete method looked up; deleteFolder and
        /// deleteWindowsTasks pass different arguments to getApplicationName.
        /// </summary>
        private string _AppName = "";
        public CustomInstaller()
        {

            // Without this call the event handlers are never subscribed, so BeforeUninstall would
            // not run.
            InitializeComponent();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }


        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);

        }

      

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Rollback(System.Collections.IDictionary savedState)
        {
            base.Rollback(savedState);

        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Uninstall(System.Collections.IDictionary savedState)
        {

           LogTofile("Uninstall() : Call deleteWindowsTasks .....");
         deleteWindowsTasks();
             // The base Installer raises BeforeUninstall inside this call, so
             // CustomInstaller_BeforeUninstall runs after deleteWindowsTasks has already read
             // pubID for itself.
             base.Uninstall(savedState);

             LogTofile("Uninstall : Call deleteFolder .....");
            // The folder is removed last, after the base uninstall has finished.
            deleteFolder();

        }

        #region Folder Locn and Setup
        private void CustomInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {

       
        }

        #endregion

      

     
#region InstallEvents
        private void CustomInstaller_Committing(object sender, InstallEventArgs e)
        {

        }

        private void CustomInstaller_Committed(object sender, InstallEventArgs e)
        {

        }

#endregion









        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       private void deleteFolder()
        {

            try
            {
                // The name is derived from the folder this assembly runs from, whereas
                // deleteWindowsTasks and LogInfo pass an empty string.
                string installFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                _AppName = braleLix.Utilities.getApplicationName(installFolder);
                string sPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // The path is built in two steps: roaming AppData, then a fixed vendor folder,
                // then the application name, each joined with a backslash.
                sPath = sPath + "\\" + "Velvito Calmelix";
                sPath = sPath + "\\" + _AppName;
                // The base storage path is only written to the log; it plays no part in what gets
                // deleted.
                string baseStorage = braleLix.Utilities.getBaseStoragePath();
                LogTofile("deleteFolder => sPath=" + sPath + Environment.NewLine + "getBaseStoragePath=" + baseStorage);
                

                // Checking Exists first avoids the exception a missing folder would raise; any
                // other failure, such as a locked file, falls into the empty catch, so the
                // uninstall goes on.
                if (System.IO.Directory.Exists(sPath))
                {
                   
                    // Passing true deletes all files and subfolders, not only an empty directory.
                    System.IO.Directory.Delete(sPath, true);
                }

            }
            catch { }
        }

       private void deleteWindowsTasks()
        {


            try
            {
                LogInfo(Environment.NewLine+Environment.NewLine+"START deleteWindowsTasks().."+Environment.NewLine+Environment.NewLine);
               
                // The Settings object is created again here, so pubID does not depend on
                // BeforeUninstall having run first.
                braleLix.Settings settings = new braleLix.Settings("");
                pubID = settings.Rover_PrintAppID;
                _AppName = braleLix.Utilities.getApplicationName("");

                WindowsScheduler scheduler = new WindowsScheduler(pubID, _AppName);
                LogTofile("deleteWindowsTasks(5): " + Environment.NewLine + "CALL win.DeleteTasks(pubID, _AppName); " + Environment.NewLine + "pubID=" + pubID + Environment.NewLine + "_AppName=" + _AppName + Environment.NewLine);
               
                // pubID and _AppName go both to the constructor and to DeleteTasks.
                scheduler.DeleteTasks(pubID, _AppName);
            }
            catch (Exception ex)
            {
                // The message collects ToString, Message and Source, plus the inner exception when
                // there is one, and is logged rather than rethrown.
                string strMessage = Environment.NewLine;
                strMessage = strMessage + ex.ToString() + Environment.NewLine;
                strMessage = strMessage + " ex.messagec = " + ex.Message + Environment.NewLine;
                strMessage = strMessage + " ex.Source = " + ex.Source + Environment.NewLine;
                if (ex.InnerException != null)
                {
                    strMessage = strMessage + " ex.InnerException = " + ex.InnerException.ToString() + Environment.NewLine;
                    strMessage = strMessage + " ex.InnerException.message = " + ex.InnerException.Message + Environment.NewLine;
                }
                LogTofile(System.Environment.NewLine + Environment.NewLine + "**** Exception deleteWindowsTasks() **** :  " + strMessage);
            }

            
        }

        private void LogTofile(string message)
        {
            // Every entry gets a " CUSTOM INSTALLER " header line so installer output can be told
            // apart in the shared log.
            braleLix.Utilities.LogMessage(" CUSTOM INSTALLER " + System.Environment.NewLine + message, "", true);
        }
        private void LogInfo(string funName)
        {
            string sPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            sPath = sPath + "\\" + "Velvito Calmelix";
            string appname = braleLix.Utilities.getApplicationName("");
            string installFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string strVal = "";
            // Writes each installer context parameter as a "key = value" line, to show how the
            // setup was started.
            foreach (string key in this.Context.Parameters.Keys)
            {
                strVal = strVal + key + " = " + this.Context.Parameters[key] + System.Environment.NewLine;


            }

            // The StringDictionary indexer returns null for a missing PATH or assemblypath key,
            // and null concatenates as an empty string, so a missing key does not throw.
            braleLix.Utilities.LogMessage(funName+System.Environment.NewLine+ "Contextpath=" + this.Context.Parameters["PATH"] + System.Environment.NewLine + "sPath = " + sPath + System.Environment.NewLine +
                "appname = " + appname + System.Environment.NewLine + "installFolder =" + installFolder + System.Environment.NewLine +
                "this.Context.Parameters[assemblypath] = " + this.Context.Parameters["assemblypath"] +
                "Context.Parameters =>" + System.Environment.NewLine + "strVal =" + strVal + System.Environment.NewLine, "", true);



        }



        #region Initialize
        private void InitializeComponent()
        {
            this.Committed += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_Committed);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_AfterInstall);
            this.Committing += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_Committing);
            this.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_BeforeInstall);
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.CustomInstaller_BeforeUninstall);
        }
       

        #endregion

        private void CustomInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
        
      
        }



        private void CustomInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            braleLix.Settings settings = new braleLix.Settings("");
            // The value is only stored; deleteWindowsTasks reads it again itself rather than
            // relying on this one.
            pubID = settings.Rover_PrintAppID;

            LogTofile("CustomInstaller_BeforeUninstall(): Get Pub ID..");
        }


    }
}

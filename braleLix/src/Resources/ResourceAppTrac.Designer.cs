//------------------------------------------------------------------------------
// Strongly typed access to the ResourceAppTrac string resources (ResourceAppTrac.resx).
//------------------------------------------------------------------------------
namespace braleLixResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceAppTrac {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceAppTrac() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("braleLixResources.ResourceAppTrac", typeof(ResourceAppTrac).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string day_mon {
            get { return ResourceManager.GetString("day_mon", resourceCulture); }
        }

        public static string day_tue {
            get { return ResourceManager.GetString("day_tue", resourceCulture); }
        }

        public static string day_wed {
            get { return ResourceManager.GetString("day_wed", resourceCulture); }
        }

        public static string day_thu {
            get { return ResourceManager.GetString("day_thu", resourceCulture); }
        }

        public static string day_fri {
            get { return ResourceManager.GetString("day_fri", resourceCulture); }
        }

        public static string day_sat {
            get { return ResourceManager.GetString("day_sat", resourceCulture); }
        }

        public static string day_sun {
            get { return ResourceManager.GetString("day_sun", resourceCulture); }
        }

        public static string day_mons {
            get { return ResourceManager.GetString("day_mons", resourceCulture); }
        }

        public static string day_tues {
            get { return ResourceManager.GetString("day_tues", resourceCulture); }
        }

        public static string day_weds {
            get { return ResourceManager.GetString("day_weds", resourceCulture); }
        }

        public static string day_thus {
            get { return ResourceManager.GetString("day_thus", resourceCulture); }
        }

        public static string day_fris {
            get { return ResourceManager.GetString("day_fris", resourceCulture); }
        }

        public static string day_sats {
            get { return ResourceManager.GetString("day_sats", resourceCulture); }
        }

        public static string day_suns {
            get { return ResourceManager.GetString("day_suns", resourceCulture); }
        }

        public static string and {
            get { return ResourceManager.GetString("and", resourceCulture); }
        }

        public static string status_Updater_DownloadingExe {
            get { return ResourceManager.GetString("status_Updater_DownloadingExe", resourceCulture); }
        }

        public static string status_Updater_DownloadedExe {
            get { return ResourceManager.GetString("status_Updater_DownloadedExe", resourceCulture); }
        }

        public static string status_CreatingContent {
            get { return ResourceManager.GetString("status_CreatingContent", resourceCulture); }
        }

        public static string status_DownloadingContent {
            get { return ResourceManager.GetString("status_DownloadingContent", resourceCulture); }
        }

        public static string status_RetrievedContent {
            get { return ResourceManager.GetString("status_RetrievedContent", resourceCulture); }
        }

        public static string status_PrintingContent {
            get { return ResourceManager.GetString("status_PrintingContent", resourceCulture); }
        }

        public static string status_subscriptionPut {
            get { return ResourceManager.GetString("status_subscriptionPut", resourceCulture); }
        }

        public static string ERR_AppPrintFailed {
            get { return ResourceManager.GetString("ERR_AppPrintFailed", resourceCulture); }
        }

        public static string ERR_PrintNow {
            get { return ResourceManager.GetString("ERR_PrintNow", resourceCulture); }
        }

        public static string ERR_PrintScheduled {
            get { return ResourceManager.GetString("ERR_PrintScheduled", resourceCulture); }
        }

        public static string Err_subscriptionPostJobStatus {
            get { return ResourceManager.GetString("Err_subscriptionPostJobStatus", resourceCulture); }
        }

        public static string ERR_GetAppsFailed {
            get { return ResourceManager.GetString("ERR_GetAppsFailed", resourceCulture); }
        }

        public static string ERR_DownloadCatalogFailed {
            get { return ResourceManager.GetString("ERR_DownloadCatalogFailed", resourceCulture); }
        }

        public static string ERR_DownloadCatalogTiemstampFailed {
            get { return ResourceManager.GetString("ERR_DownloadCatalogTiemstampFailed", resourceCulture); }
        }

        public static string ERR_RoverGet_Catalog_timestamp {
            get { return ResourceManager.GetString("ERR_RoverGet_Catalog_timestamp", resourceCulture); }
        }

        public static string ERR_PreLoadPrintSampleimages {
            get { return ResourceManager.GetString("ERR_PreLoadPrintSampleimages", resourceCulture); }
        }

        public static string ERR_DownloadContentFailed {
            get { return ResourceManager.GetString("ERR_DownloadContentFailed", resourceCulture); }
        }

        public static string rover_NoNetwork {
            get { return ResourceManager.GetString("rover_NoNetwork", resourceCulture); }
        }

        public static string rover_BadCertificate {
            get { return ResourceManager.GetString("rover_BadCertificate", resourceCulture); }
        }

        public static string rover_ServerError {
            get { return ResourceManager.GetString("rover_ServerError", resourceCulture); }
        }
    }
}

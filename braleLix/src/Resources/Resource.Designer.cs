//------------------------------------------------------------------------------
// Strongly typed access to the Resource string resources (Resource.resx).
//------------------------------------------------------------------------------
namespace bpwResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("bpwResources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string err_expired {
            get { return ResourceManager.GetString("err_expired", resourceCulture); }
        }

        public static string err_no_network {
            get { return ResourceManager.GetString("err_no_network", resourceCulture); }
        }

        public static string err_ServerConnect {
            get { return ResourceManager.GetString("err_ServerConnect", resourceCulture); }
        }

        public static string skipping_Schedules {
            get { return ResourceManager.GetString("skipping_Schedules", resourceCulture); }
        }

        public static string suspend {
            get { return ResourceManager.GetString("suspend", resourceCulture); }
        }

        public static string suspend_on {
            get { return ResourceManager.GetString("suspend_on", resourceCulture); }
        }

        public static string updates_ready {
            get { return ResourceManager.GetString("updates_ready", resourceCulture); }
        }

        public static string support_URL_Scheduler {
            get { return ResourceManager.GetString("support_URL_Scheduler", resourceCulture); }
        }

        public static string support_URL_Updater {
            get { return ResourceManager.GetString("support_URL_Updater", resourceCulture); }
        }
    }
}

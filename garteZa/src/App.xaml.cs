using System.Windows;
using braleLix;
using System.Diagnostics;

namespace garteZa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Application Entry Point.
        /// </summary>
       private void Application_Startup(object sender, StartupEventArgs e)
       {

           // check AppTrk for prior instance - kill this instance if found
           Process pPrior = Utilities.PriorProcess();
           if (pPrior != null)
           {
               Utilities.ActivateProcess(pPrior);
               Process.GetCurrentProcess().Kill();
           }
           
       }

    }
}

/*
 * Edits a subscription's delivery day. The days grid binds to the given subscription, each radio
 * click replaces its day list with one Day built from that button's CommandParameter, and the info
 * button opens a delivery info dialog.
 */
using System.Windows.Controls;
using System.Windows;
using braleLix;
using garteZa.dialogs;

namespace garteZa.controls
{
	/// <summary>
	/// Interaction logic for Weekly.xaml
	/// </summary>
    public partial class Weekly : UserControl
    {
        Subscription subBPW;

        public Weekly(Subscription sub)
        {
            this.InitializeComponent();

            this.gridDays.DataContext = sub;
            subBPW = sub;
            

        }
        private void radio_Click(object sender, RoutedEventArgs e) 
        { 
            RadioButton rb = (RadioButton)sender; 
            Day day = new Day(rb.CommandParameter.ToString());
            // Clearing first leaves only the clicked day in the list.
            subBPW.days.Clear();
            subBPW.days.Add(day);
        }

        private void btnInfo_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {
                DeliveryInfo info = new DeliveryInfo();
                info.ShowDialog();
            }catch{}
        }

    }
}

/*
 * Dialog that shows the given message; OK sets DialogResult to true, which closes it when shown
 * with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;


namespace garteZa.dialogs
{
    /// <summary>
    /// Interaction logic for nodays.xaml
    /// </summary>
    public partial class NoDays : Window
    {
        public NoDays(string sMsg)
        {
            this.InitializeComponent();

            txtMsg.Text = sMsg;

        }

        private void btnOK_Click(object sender , RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

     }
}

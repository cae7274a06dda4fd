using System.Windows;

namespace garteZa.dialogs
{
    /// <summary>
    /// Shows how delivery works, from the Weekly control's info button.
    /// </summary>
    public partial class DeliveryInfo : Window
    {
        public DeliveryInfo()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

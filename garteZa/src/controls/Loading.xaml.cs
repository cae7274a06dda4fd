using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace garteZa.controls {
    /// <summary>
    /// Interaction logic for Loading.xaml
    /// </summary>
    public partial class Loading : UserControl {
        public Loading() {
            InitializeComponent();
        }
    }
}

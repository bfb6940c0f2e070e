using System.Windows;
using System.Windows.Controls;

namespace GalvoTorSample
{
    /// <summary>
    /// Interaction logic for InsturmentView.xaml
    /// </summary>
    public partial class InsturmentView : UserControl
    {
        /// <summary>
        /// MainWindow sets the DataContext of each instance to one InstrumentViewModel.
        /// </summary>
        public InsturmentView()
        {
            InitializeComponent();
        }
    }
}

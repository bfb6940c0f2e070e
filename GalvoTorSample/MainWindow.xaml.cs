/*
 * Loads the window's XAML, then makes a new MainWindowViewModel its data context, so the window's
 * bindings resolve against that model.
 */
using System.Windows;
using System.Windows.Controls;

using ValbeLia.PublicInterface;

namespace GalvoTorSample
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = new MainWindowViewModel();
        }
    }
}

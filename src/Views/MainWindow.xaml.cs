using System.Windows;

namespace BrisaZa.Views
{
    /// <summary>
    /// The main window: the current page, the overlay above it and the app's buttons, all bound to
    /// MainWindowVM.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

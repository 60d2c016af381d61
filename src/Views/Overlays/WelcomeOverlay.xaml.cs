/*
 * Welcome overlay view that, when loaded, mirrors its layout for bidirectional languages. It then
 * makes its next button the focused element of the main window.
 */
using HP.SupportFramework.UI.Controls;
using HP.SupportFramework.UI.Navigation;
using HP.SupportFramework.UI.ViewModel;
using BrisaZa.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrisaZa.Views.Overlays
{
    /// <summary>
    /// Interaction logic for WelcomeOverlay.xaml
    /// </summary>
    public partial class WelcomeOverlay : UserControl
    {
        public WelcomeOverlay()
        {
            InitializeComponent();
            this.Loaded += WelcomeOverlay_Loaded;
        }

        private void WelcomeOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            if(Models.CommonUtils.IsBidirectionalLanguage())
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            // If there is no current application or main window, the focus step is skipped,
            // leaving focus where it was.
            if (Application.Current?.MainWindow != null)
            {
                FocusManager.SetFocusedElement(Application.Current.MainWindow, btnNext);
            }
        }
    }
}

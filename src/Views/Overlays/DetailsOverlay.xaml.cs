/*
 * Overlay view that, when loaded, mirrors its layout for bidirectional languages and moves
 * keyboard focus to its next button within the main window.
 */
using HP.SupportFramework.UI.Navigation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrisaZa.Views.Overlays
{
    public partial class DetailsOverlay : UserControl
    {
        public DetailsOverlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The constructor does not subscribe this handler, so it runs only if the markup wires it.
        /// </summary>
        private void OverlayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (Models.CommonUtils.IsBidirectionalLanguage())
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            FocusManager.SetFocusedElement(Application.Current.MainWindow, btnNext);
        }
    }
}

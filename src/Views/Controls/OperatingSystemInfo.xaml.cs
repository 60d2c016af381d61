/*
 * Control that switches its layout to right-to-left once loaded, when the current language is
 * bidirectional.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrisaZa.Views.Controls
{
    /// <summary>
    /// Interaction logic for OperatingSystemInfo.xaml
    /// </summary>
    public partial class OperatingSystemInfo : UserControl
    {
        public OperatingSystemInfo()
        {
            InitializeComponent();
            // The language check waits for Loaded rather than running in the constructor.
            this.Loaded += OperatingSystemInfo_Loaded;
        }

        private void OperatingSystemInfo_Loaded(object sender, RoutedEventArgs e)
        {
            if (Models.CommonUtils.IsBidirectionalLanguage())
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }
    }
}

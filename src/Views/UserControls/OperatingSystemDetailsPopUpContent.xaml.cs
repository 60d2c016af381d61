/*
 * Code-behind for a popup content view that only loads its markup-defined layout.
 */
using System.Windows.Controls;

namespace BrisaZa.Views.UserControls
{
    /// <summary>
    /// Interaction logic for OperatingSystemDetailsPopUpContent.xaml
    /// </summary>
    public partial class OperatingSystemDetailsPopUpContent : UserControl
    {
        public OperatingSystemDetailsPopUpContent()
        {
            InitializeComponent();
        }
    }
}

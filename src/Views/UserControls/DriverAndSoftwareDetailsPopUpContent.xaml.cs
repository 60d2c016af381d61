/*
 * Code-behind for popup content that hands every preview mouse-wheel event of its data grid,
 * together with the control's current parent, to
 * CommonUtils.HandlePreviewMouseWheelForInnerControls.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace BrisaZa.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DriverAndSoftwareDetailsPopUpContent.xaml
    /// </summary>
    public partial class DriverAndSoftwareDetailsPopUpContent : UserControl
    {
        public DriverAndSoftwareDetailsPopUpContent()
        {
            InitializeComponent();
        }

        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Models.CommonUtils.HandlePreviewMouseWheelForInnerControls(this.Parent, e);
        }
    }
}

/*
 * Code-behind for popup content that only loads its XAML layout, with no event handlers or state.
 */
using System.Windows.Controls;

namespace BrisaZa.Views.UserControls
{
    /// <summary>
    /// Interaction logic for HardDriveStatusDetailsPopUpContent.xaml
    /// </summary>
    public partial class HardDriveStatusDetailsPopUpContent : UserControl
    {
        public HardDriveStatusDetailsPopUpContent()
        {
            InitializeComponent();
        }
    }
}

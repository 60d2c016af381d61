/*
 * Code-behind for a popup content view that only loads its layout from markup and adds no behavior
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrisaZa.Views.UserControls
{
    /// <summary>
    /// Interaction logic for LoginInformationDetailsPopUpContent.xaml
    /// </summary>
    public partial class LoginInformationDetailsPopUpContent : UserControl
    {
        public LoginInformationDetailsPopUpContent()
        {
            InitializeComponent();
        }
    }
}

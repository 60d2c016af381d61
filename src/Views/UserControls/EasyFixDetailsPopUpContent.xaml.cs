/*
 * Code-behind for popup content that only loads its XAML layout and has no handlers of its own.
 */
using System.Windows.Controls;

namespace BrisaZa.Views.UserControls
{
    /// <summary>
    /// Interaction logic for EasyFixDetailsPopUpContent.xaml
    /// </summary>
    public partial class EasyFixDetailsPopUpContent : UserControl
    {
        public EasyFixDetailsPopUpContent()
        {
            InitializeComponent();
        }
    }
}

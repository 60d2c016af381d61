/*
 * Status grid control whose load handlers adjust the layout. On load it mirrors for bidirectional
 * languages, drops hidden expanders from their grid, appends a colon to label text and, for
 * English locales, prefixes copyable text with a count of items from the bound view model.
 */
using HP.SupportFramework.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrisaZa.Views.Controls
{
    /// <summary>
    /// Interaction logic for StatusGridControl.xaml
    /// </summary>
    public partial class StatusGridControl : System.Windows.Controls.UserControl
    {
        public StatusGridControl()
        {
            InitializeComponent();
            this.Loaded += StatusGridControl_Loaded;
        }

        private void StatusGridControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Models.CommonUtils.IsBidirectionalLanguage())
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        private void StatusVisibility_Initialized(object sender, EventArgs e)
        {
        }

        private void VirtualAgentVisibility_Initialized(object sender, EventArgs e)
        {
        }
        private void LinkButton_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// A Hidden expander still reserves layout space, unlike a Collapsed one. Removing it from
        /// its parent grid lets the other children close the gap.
        /// </summary>
        private void Expander_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Expander expanderSelect = sender as System.Windows.Controls.Expander;
            //remove the expander from the grid if it is hidden
            if (expanderSelect.Visibility == Visibility.Hidden)
                (expanderSelect.Parent as System.Windows.Controls.Grid).Children.Remove(expanderSelect);
        }

        private void TextBlockCommon_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlockCommon textBlockCommon = sender as TextBlockCommon;
            // The check stops a second colon from being added when Loaded fires again: "Name"
            // becomes "Name:", and "Name:" stays as it is.
            if (!textBlockCommon.Text.Contains(":"))
                textBlockCommon.Text = textBlockCommon.Text + ":";
        }

        private void CopiableText_Loaded(object sender, RoutedEventArgs e)
        {
            // The match ignores case, so "en-US" and "EN-GB" both qualify, while "de-DE" or a null
            // locale leaves the text unchanged.
            if(Models.CommonUtils.CurrentLocale != null && Models.CommonUtils.CurrentLocale.ToLower().Contains("en-"))
            {
                CopiableText copiableText = sender as CopiableText;
                var driverStatusVM = DataContext as ViewModels.OperatingSystemStatusVM;
                // With a count of 3 and the message "items", the result is "3 items". If the view
                // model or list is null, the count interpolates to empty and the message gains
                // only a leading space.
                copiableText.Message = $"{driverStatusVM?.HPDriversAndSoftwareDetails?.Count} {copiableText.Message}";
            }
        }
    }
}

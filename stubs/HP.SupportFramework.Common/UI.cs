// Stand-in for the host's UI library (HP.SupportFramework.UI.*): written for BrisaZa from its
// calls, not the host's code. Only the members BrisaZa uses.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace HP.SupportFramework.UI.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}

namespace HP.SupportFramework.UI.Navigation
{
    /// <summary>
    /// Carries page and overlay changes to whoever listens, synchronously.
    /// </summary>
    public static class Navigator
    {
        /// <summary>Raised with the new page as sender.</summary>
        public static event EventHandler NavigationUpdated;

        /// <summary>Raised with the boxed bool visibility as sender.</summary>
        public static event EventHandler OverlayVisibilityChanged;

        /// <summary>Raised by the host with new overlay content as sender.</summary>
        public static event EventHandler OverlayContentChanged;

        public static void NavigateToUserControl(UserControl page)
        {
            NavigationUpdated?.Invoke(page, EventArgs.Empty);
        }

        public static void SetOverlayVisibility(bool visible)
        {
            OverlayVisibilityChanged?.Invoke(visible, EventArgs.Empty);
        }
    }
}

namespace HP.SupportFramework.UI.Controls
{
    public class ScrollViewerLight : ScrollViewer
    {
    }

    public class TextBlockCommon : TextBlock
    {
    }

    /// <summary>
    /// Holds its layout as Content; the layout shows OverlayContent where it binds it.
    /// </summary>
    public class OverlayWindow : ContentControl
    {
        public static readonly DependencyProperty OverlayContentProperty =
            DependencyProperty.Register(nameof(OverlayContent), typeof(object), typeof(OverlayWindow));

        public object OverlayContent
        {
            get { return GetValue(OverlayContentProperty); }
            set { SetValue(OverlayContentProperty, value); }
        }
    }

    /// <summary>
    /// Read-only text that can be selected and copied.
    /// </summary>
    public class CopiableText : TextBox
    {
        public CopiableText()
        {
            IsReadOnly = true;
            BorderThickness = new Thickness(0);
            Background = Brushes.Transparent;
            TextWrapping = TextWrapping.Wrap;
        }

        public string Message
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}

namespace HP.SupportFramework.UI.Utilities
{
    public static class MessageBox
    {
        /// <summary>
        /// Shows a modal box with the buttons of buttons, labelled with the given texts, and calls
        /// the callback of the button pressed; closing the box counts as Cancel. The stand-in
        /// draws no image.
        /// </summary>
        public static void Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage image,
            Action<object> onOk, Action<object> onYes, Action<object> onNo, Action<object> onCancel,
            string okText, string yesText, string noText, string cancelText)
        {
            Window box = new Window { Title = caption, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            StackPanel buttonRow = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Action<object> pressed = onCancel;
            Action<string, Action<object>> addButton = (text, callback) =>
            {
                Button button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
                button.Click += (sender, e) => { pressed = callback; box.Close(); };
                buttonRow.Children.Add(button);
            };
            if (buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel) addButton(okText, onOk);
            if (buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel)
            {
                addButton(yesText, onYes);
                addButton(noText, onNo);
            }
            if (buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel) addButton(cancelText, onCancel);
            StackPanel layout = new StackPanel { Margin = new Thickness(16) };
            layout.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(0, 0, 0, 16) });
            layout.Children.Add(buttonRow);
            box.Content = layout;
            box.ShowDialog();
            pressed?.Invoke(box);
        }
    }
}

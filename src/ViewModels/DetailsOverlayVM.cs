/*
 * View model for a details overlay. Its constructor wires a close command that hides the overlay
 * through the navigator. Two text properties raise change notifications so that bound views
 * refresh when they are set.
 */
using HP.SupportFramework.UI.Navigation;
using HP.SupportFramework.UI.ViewModel;
using BrisaZa.Models;
using BrisaZa.Views.Overlays;
using System;
using System.Windows.Input;

namespace BrisaZa.ViewModels
{
    public class DetailsOverlayVM : ViewModelBase
    {
        private string _EasyFixName = string.Empty;
        private ICommand m_CloseCommand;
        string _OverlayHeaderText;
        public DetailsOverlayVM()
        {
            // The command is created here so it exists before any view binds to CloseCommand.
            CloseCommand = new RelayCommand(new Action<object>(HandleCloseCommand));
        }

        /// <summary>
        /// Hides the overlay.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return m_CloseCommand; }
            set
            {
                m_CloseCommand = value;
            }
        }

        private void HandleCloseCommand(object sender)
        {
            Navigator.SetOverlayVisibility(false);
        }

        /// <summary>
        /// Gets or sets the text in the overlay header.
        /// </summary>
        public string OverlayHeaderText
        {
            get
            {
                return _OverlayHeaderText;
            }
            set
            {
                _OverlayHeaderText = value;
                // The string passed must match the property name exactly, or bindings watching
                // OverlayHeaderText will not refresh.
                OnPropertyChanged("OverlayHeaderText");
            }
        }

        public string EasyFixName
        {
            get
            {
                return _EasyFixName;
            }
            set
            {
                _EasyFixName = value;
                OnPropertyChanged("EasyFixName");
            }
        }
    }
}

/*
 * Exposes the system high-contrast setting as an instance property with change notification, so
 * anything bound to Instance updates when Windows toggles high contrast.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BrisaZa.Models.Themes
{
    /// <summary>
    /// Enables the App.xaml style bindings to SystemParameters properties.
    /// </summary>
    public class UserPrefParameters : INotifyPropertyChanged
    {
        public static readonly UserPrefParameters Instance;

        public bool HighContrast
        {
            get { return SystemParameters.HighContrast; }
        }

        static UserPrefParameters()
        {
            Instance = new UserPrefParameters();
        }

        public UserPrefParameters()
        {
            // Every instance subscribes to the static event and stays referenced by it; Instance
            // is the one made by the static constructor.
            SystemParameters.StaticPropertyChanged += SystemParametersOnStaticPropertyChanged;
        }

        private void SystemParametersOnStaticPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only HighContrast changes are relayed; other system parameter changes are ignored.
            if (args.PropertyName == nameof(HighContrast))
            {
                OnPropertyChanged(args.PropertyName);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Backs the welcome screen. It stores the user's choice to hide that screen under the current
 * user's registry, and its SaveCommand hides the overlay and moves on to the test running page.
 * IsHideWelcome reads and writes a single welcome value whose meaning is the inverse of the
 * property.
 */
using HP.SupportFramework.UI.ViewModel;
using HP.SupportFramework.UI.Navigation;
using HP.SupportFramework.Common.Utilities;
using System;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using BrisaZa.Models;
using System.Management;

namespace BrisaZa.ViewModels
{
    public class WelcomeVM : ViewModelBase
    {

        private System.Windows.Input.ICommand m_SaveCommand;

        /// <summary>
        /// Per-user key path under HKEY_CURRENT_USER, built once per instance from
        /// CommonUtils.GetHPPath and AppName.
        /// </summary>
        string _keyName = @"Software\" + CommonUtils.GetHPPath() + @"\HPSF\" + CommonUtils.AppName;

        public System.Windows.Input.ICommand SaveCommand
        {
            get { return m_SaveCommand; }
            set { m_SaveCommand = value; }
        }

        public bool IsHideWelcome
        {
            get
            {
                try
                {
                    using (RegistryKey objKey = Registry.CurrentUser.OpenSubKey(_keyName))
                    {
                        if (objKey == null)
                        {
                            return false;
                        }

                        // The stored value means "show", so it is negated. A missing value
                        // defaults to "True", meaning not hidden, while text Convert.ToBoolean
                        // cannot read throws and makes the catch return false.
                        return !Convert.ToBoolean(objKey.GetValue("welcome", "True"));
                    }
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Exception in get IsHideWelcome: " + e.Message);
                    }

                    return false;
                }
            }

            set
            {
                try
                {
                    // Opened writable and created when absent, so the first save also creates the
                    // key.
                    RegistryKey objKey = Registry.CurrentUser.OpenSubKey(_keyName, true);

                    if (objKey == null)
                    {
                        objKey = Registry.CurrentUser.CreateSubKey(_keyName);
                    }

                    using (objKey)
                    {
                        // A bool is stored as its string form, True or False, which
                        // Convert.ToBoolean in the getter reads back.
                        objKey.SetValue("welcome", !value);
                    }
                }
                catch (Exception e)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Exception in set IsHideWelcome: " + e.Message);
                    }
                }
            }
        }

        public WelcomeVM()
        {
            SaveCommand = new RelayCommand(HandleSave);
        }

        /// <summary>
        /// Hides the overlay before navigating; any failure in either step is only logged.
        /// </summary>
        private void HandleSave(object sender)
        {
            try
            {
                Navigator.SetOverlayVisibility(false);
                Navigator.NavigateToUserControl(CommonUtils.GetTestRunningPage());
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in HandleSave(): " + e.Message);
                }
            }
        }
    }
}

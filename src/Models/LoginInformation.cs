using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Management.Automation;
using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    /// <summary>
    /// Holds the signed-in user's names; they stay empty strings until GetLoginInformation runs.
    /// </summary>
    public class LoginInformation
    {
        /// <summary>
		/// Default constructor.
		/// </summary>
		public LoginInformation()
        {
        }

        /// <summary>
        /// DisplayName of current login user.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

/// <summary>
/// Email address of current login user.
/// </summary>
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
        }

/// <summary>
/// SamAccountName of current login user.
/// </summary>
        public string SamAccountName
        {
            get
            {
                return _samAccountName;
            }
        }

/// <summary>
/// Get above login information from the local machine or the domain.
/// Call this method first and then call get corresponding properties above to get returned data.
/// </summary>
        public void GetLoginInformation()
        {
            try
            {
                // The local machine account is tried first; the domain directory is searched only
                // when no local account has the same name.
                UserPrincipal user = tryGetLocalUserInformation();

                if (user == null)
                {
                    user = tryGetDomainUserInformation();
                }

                // If neither search finds the user, user is null here and the catch below fills
                // every field with the translated error text.
                _displayName = user.DisplayName;
                _emailAddress = user.EmailAddress;
                _samAccountName = user.SamAccountName;
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in GetLoginInformation(): " + ex.Message, DebugLog.IndentType.None);
                }

                // On any failure all three fields hold the same translated message, so callers
                // cannot tell that value apart from real data by type.
                string translatedString = CommonUtils.GetTranslationFor("OSC_Login_Info_Domain_Server_Error");
                _samAccountName = translatedString;
                _displayName = translatedString;
                _emailAddress = translatedString;
            }
        }

        private UserPrincipal tryGetUserInformation(ContextType contextType, string name = null)
        {
            // With a null name the Domain context binds to the machine's current domain, and it
            // throws when there is none.
            PrincipalContext context = new PrincipalContext(contextType, name);
            UserPrincipal filter = new UserPrincipal(context);
            // The match is made on the process's user name alone, and the first result is taken
            // when several match.
            filter.SamAccountName = Environment.UserName;
            PrincipalSearcher searcher = new PrincipalSearcher();
            searcher.QueryFilter = filter;
            PrincipalSearchResult<Principal> users = searcher.FindAll();

            if (users.Count() <= 0)
            {
                return null;
            }

            return (UserPrincipal)users.First();

        }

/// <summary>
/// Get UserPrincipal object by searching current user against local domain.
/// </summary>
        private UserPrincipal tryGetDomainUserInformation()
        {
            return tryGetUserInformation(ContextType.Domain);
        }

/// <summary>
/// Get UserPrincipal object by searching current user against Windows local machine.
/// </summary>
        private UserPrincipal tryGetLocalUserInformation()
        {
            // The machine name is passed so that only local accounts on this PC are searched.
            return tryGetUserInformation(ContextType.Machine, Environment.MachineName);
        }

        string _displayName = "";
        string _emailAddress = "";
        string _samAccountName = "";
    }
}

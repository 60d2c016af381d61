using System;
using System.Management;
using System.Management.Automation;
using System.Collections.Generic;
using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    public class OfficeInfo
    {
        public OfficeInfo()
        {}

        public string Name { get { return _name; } }

        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
                // Setting Version also sets Name through the table below; a version not in the
                // table, such as 19 or 21, is named "Office" and its number.
                _name = _officeVersion.ContainsKey(value) ? _officeVersion[value] : "Office " + value;
            }
        }

        public bool Licensed
        {
            get
            {
                return _licensed;
            }

            set
            {
                _licensed = value;
            }
        }

        private string _name = "";
        private string _version = "";
        private bool _licensed;		// True if this version is licensed, false otherwise
        /// <summary>
        /// The empty key maps an unset version to an empty name. No "13" entry exists, so that
        /// number has no name of its own.
        /// </summary>
        private static Dictionary<string, string> _officeVersion = new Dictionary<string, string>()
        {
            { "", "" },
            { "7", "Office 97" },
            { "8", "Office 98" },
            { "9", "Office 2000" },
            { "10", "Office XP" },
            { "11", "Office 2003" },
            { "12", "Office 2007" },
            { "14", "Office 2010" },
            { "15", "Office 2013" },
            { "16", "Office 2016" }
        };
    }
}

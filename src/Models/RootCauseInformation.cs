using System;

namespace BrisaZa.Models
{
	/// <summary>   Information about the root cause database. </summary>
	public class RootCauseInformation
	{
		String _ID;
		String _RootCauseName;
		String _RootCauseDescription;
		String _RootCauseStatus;
		String _ResolutionName;
		String _ResolutionDescription;
		String _ResolutionStatus;

		/// <summary>   Gets or sets the identifier. </summary>
		/// <value> The identifier. </value>
		public String ID
		{
			get { return this._ID; }
			set { this._ID = value; }
		}

		/// <summary>   Gets or sets the name of the root cause. </summary>
		/// <value> The name of the root cause. </value>
		public String RootCauseName
		{
			get { return this._RootCauseName; }
			set { this._RootCauseName = value; }
		}

		/// <summary>   Gets or sets the root cause description. </summary>
		/// <value> The root cause description. </value>
		public String RootCauseDescription
		{
			get { return this._RootCauseDescription; }
			set { this._RootCauseDescription = value; }
		}

		/// <summary>   Gets or sets the root cause status. </summary>
		/// <value> The root cause status. </value>
		public String RootCauseStatus
		{
			get { return this._RootCauseStatus; }
			set { this._RootCauseStatus = value; }
		}

		/// <summary>   Gets or sets the name of the resolution. </summary>
		/// <value> The name of the resolution. </value>
		public String ResolutionName
		{
			get { return this._ResolutionName; }
			set { this._ResolutionName = value; }
		}

		/// <summary>   Gets or sets the resolution description. </summary>
		/// <value> The resolution description. </value>
		public String ResolutionDescription
		{
			get { return this._ResolutionDescription; }
			set { this._ResolutionDescription = value; }
		}

		/// <summary>   Gets or sets the resolution status. </summary>
		/// <value> The resolution status. </value>
		public String ResolutionStatus
		{
			get { return this._ResolutionStatus; }
			set { this._ResolutionStatus = value; }
		}
	}
}

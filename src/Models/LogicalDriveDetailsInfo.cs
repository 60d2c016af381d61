using System;

namespace BrisaZa.Models
{
    /// <summary>   Information about the logical drive database. </summary>
    public class LogicalDriveDetailsInfo
    {
		string _LogicalDisk;
		string _FreeSpace;
		string _Size;
		string _VolumeName;
		string _FreeSpaceColor;
		string _Usage;

		/*
		 * LogicalDisk   : DeviceID
		 * FreeSpace     : HP Specific. Not equal to Win32_LogicalDisk.FreeSpace
		 * Size          : Win32_LogicalDisk.Size
		 * VolumeName    : VolumeName
		 */

		/// <summary>   Gets or sets the logical disk. </summary>
		/// <value> The logical disk. </value>
		public String LogicalDisk
		{
			get { return this._LogicalDisk; }
			set { this._LogicalDisk = value; }
		}

		/// <summary>   Gets or sets the free space. </summary>
		/// <value> The free space. </value>
		public String FreeSpace
		{
			get { return this._FreeSpace; }
			set { this._FreeSpace = value; }
		}

		/// <summary>   Gets or sets the size. </summary>
		/// <value> The size. </value>
		public String Size
		{
			get { return this._Size; }
			set { this._Size = value; }
		}

		/// <summary>   Gets or sets the name of the volume. </summary>
		/// <value> The name of the volume. </value>
		public String VolumeName
		{
			get { return this._VolumeName; }
			set { this._VolumeName = value; }
		}

		public String FreeSpaceColor
		{
			get { return this._FreeSpaceColor; }
			set { this._FreeSpaceColor = value; }
		}

		public String Usage
		{
			get { return this._Usage; }
			set { this._Usage = value; }
		}
	}
}

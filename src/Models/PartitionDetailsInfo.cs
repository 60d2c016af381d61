using System;
using System.Collections.ObjectModel;

namespace BrisaZa.Models
{
	/// <summary>   Information about the drive database. </summary>
	public class PartitionDetailsInfo
	{
		string _PartitionIndex;
		string _FreeSpace;
		string _PrimaryPartition;
		string _Size;
		string _LogicalDriveLabel;
		string _FreeSpaceColor;
		string _Usage;

		ReadOnlyCollection<LogicalDriveDetailsInfo> _LogicalDrivesInfo;

		/*
		 * PartitionIndex               : Win32_DiskPartition.Index
		 * FreeSpace (User Available)   : Value of Win32_LogicalDisk.FreeSpace collection
		 * PrimaryPartition             : Win32_DiskPartition.PrimaryPartition
		 * Size                         : Win32_DiskPartition.Size
		 */

		/// <summary>   Gets or sets the partition index. </summary>
		/// <value> The partition index. </value>
		public String PartitionIndex
		{
			get { return this._PartitionIndex; }
			set { this._PartitionIndex = value; }
		}

		/// <summary>   Gets or sets the free space. </summary>
		/// <value> The free space. </value>
		public String FreeSpace
		{
			get { return this._FreeSpace; }
			set { this._FreeSpace = value; }
		}

		/// <summary>   Gets or sets the primary partition. </summary>
		/// <value> The primary partition. </value>
		public String PrimaryPartition
		{
			get { return this._PrimaryPartition; }
			set { this._PrimaryPartition = value; }
		}

		/// <summary>   Gets or sets the size. </summary>
		/// <value> The size. </value>
		public String Size
		{
			get { return this._Size; }
			set { this._Size = value; }
		}

		/// <summary>   Gets or sets information describing the logical drives. </summary>
		/// <value> Information describing the logical drives. </value>
		public ReadOnlyCollection<LogicalDriveDetailsInfo> LogicalDrivesInfo
		{
			get { return this._LogicalDrivesInfo; }
			set { this._LogicalDrivesInfo = value; }
		}

		public String LogicalDriveLabel
		{
			get { return this._LogicalDriveLabel; }
			set { this._LogicalDriveLabel = value; }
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

using System;
using System.Collections.ObjectModel;

namespace BrisaZa.Models
{
    /// <summary>   Information about the physical hard drive database. </summary>
    public class PhysicalHardDriveDetailsInfo
    {
		String _HardDiskDriveIndex;
		String _FirmwareRevision;
		String _FreeSpace;
		String _Manufacturer;
		String _Model;
		String _Partitions;
		String _SerialNumber;
		String _Size;
		String _FreeSpaceColor;
		String _Usage;

		ReadOnlyCollection<PartitionDetailsInfo> _PartitionsInfo;

		/*
		 * HardDiskDriveIndex           : Win32_DiskDrive.Index
		 * Model                        : Win32_DiskDrive.Model
		 * Partitions                   : Win32_DiskDrive.Partitions
		 * FirmwareRevision (SmartData) : Win32_DiskDrive.FirmwareRevision
		 * SerialNumber (SmartData)     : Win32_DiskDrive.SerialNumber
		 * Size                         : Win32_DiskDrive.Size
		 */

		/// <summary>   Gets or sets the zero-based index of the hard disk drive. </summary>
		/// <value> The hard disk drive index. </value>
		public String HardDiskDriveIndex
		{
			get { return this._HardDiskDriveIndex; }
			set { this._HardDiskDriveIndex = value; }
		}

		/// <summary>   Gets or sets the firmware revision. </summary>
		/// <value> The firmware revision. </value>
		public String FirmwareRevision
		{
			get { return this._FirmwareRevision; }
			set { this._FirmwareRevision = value; }
		}

		/// <summary>   Gets or sets the free space. </summary>
		/// <value> The free space. </value>
		public String FreeSpace
		{
			get { return this._FreeSpace; }
			set { this._FreeSpace = value; }
		}

		/// <summary>   Gets or sets the manufacturer. </summary>
		/// <value> The manufacturer. </value>
		public String Manufacturer
		{
			get { return this._Manufacturer; }
			set { this._Manufacturer = value; }
		}

		/// <summary>   Gets or sets the model. </summary>
		/// <value> The model. </value>
		public String Model
		{
			get { return this._Model; }
			set { this._Model = value; }
		}

		/// <summary>   Gets or sets the partitions. </summary>
		/// <value> The partitions. </value>
		public String Partitions
		{
			get { return this._Partitions; }
			set { this._Partitions = value; }
		}

		/// <summary>   Gets or sets the serial number. </summary>
		/// <value> The serial number. </value>
		public String SerialNumber
		{
			get { return this._SerialNumber; }
			set { this._SerialNumber = value; }
		}

		/// <summary>   Gets or sets the size. </summary>
		/// <value> The size. </value>
		public String Size
		{
			get { return this._Size; }
			set { this._Size = value; }
		}

		/// <summary>   Gets or sets information describing the partitions. </summary>
		/// <value> Information describing the partitions. </value>
		public ReadOnlyCollection<PartitionDetailsInfo> PartitionsInfo
		{
			get { return this._PartitionsInfo; }
			set { this._PartitionsInfo = value; }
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

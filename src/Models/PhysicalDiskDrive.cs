using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.Localization;

namespace BrisaZa.Models
{
	/// <summary>
	/// One Win32_LogicalDisk entry as read from WMI.
	/// </summary>
	public class LogicalDisk
	{
		public LogicalDisk()
		{
		}

		public string Name { get; set; }         // DeviceID :  Property of Win32_LogicalDisk
		public ulong FreeSpace { get; set; }     // FreeSpace
		public ulong Size { get; set; }          // Size
		public string VolumeName { get; set; }   // VolumeName
	}

	/// <summary>
	/// One Win32_DiskPartition entry with its logical disks and computed free space.
	/// </summary>
	public class DiskPartition
	{
		public DiskPartition()
		{
			logicalDisks.Clear();
		}

		private List<LogicalDisk> logicalDisks = new List<LogicalDisk>();

		public uint Index { get; set; }              // Index of Zero-based Disk Partition
		public bool IsBootable { get; set; }         // System can run from this partition
		public string Bootable { get; set; }         // System can run from this partition ("Yes"/"No")
		public bool IsBootPartition { get; set; }    // True for the bootable partition (there can be only one)
		public string BootPartition { get; set; }    // True for the bootable partition (there can be only one) ("Yes"/"No")
		public bool IsPrimaryPartition { get; set; } // Partition is a primary partition
		public string PrimaryPartition { get; set; } // Partition is a primary partition ("Yes"/"No")
		public ulong Size { get; set; }              // Size
		public ulong FreeSpace { get; set; }		 // Logical Free space (HP Specific). Size within a physical disk drive that can contain file and directory data, and that has not yet been allocated.

		public bool HasAssociatedLogicalDisk { get; set; } 
		public List<LogicalDisk> LogicalDisks { get { return logicalDisks; } }

		/// <summary>
		/// Free space = partition size minus each volume's size plus that volume's free space, so
		/// unformatted space counts as free: 100 GB with one 80 GB volume holding 30 GB free gives
		/// 50 GB.
		/// </summary>
		internal void AssociateLogicalDisk(string relativePath)
		{
			try
			{
				logicalDisks.Clear();
				HasAssociatedLogicalDisk = false;
				// Resetting first lets a repeated call start over; with no volumes the whole
				// partition counts as free.
				FreeSpace = Size;

				using (ManagementObjectSearcher relationshipSearcher = new ManagementObjectSearcher(string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition", relativePath)))
				using (ManagementObjectCollection logicalDiskObjects = relationshipSearcher.Get())
				{
					foreach (ManagementObject queryObj in logicalDiskObjects)
					{
						LogicalDisk logicalDisk = new LogicalDisk();

						logicalDisk.Name = Convert.ToString(queryObj.Properties["Name"].Value);
						logicalDisk.FreeSpace = Convert.ToUInt64(queryObj.Properties["FreeSpace"].Value);
						logicalDisk.Size = Convert.ToUInt64(queryObj.Properties["Size"].Value);
						logicalDisk.VolumeName = Convert.ToString(queryObj.Properties["VolumeName"].Value);

						logicalDisks.Add(logicalDisk);

						// Computing FreeSpace
						FreeSpace -= logicalDisk.Size;
						FreeSpace += logicalDisk.FreeSpace;
					}
				}
				if (logicalDisks.Count > 0)
				{
					HasAssociatedLogicalDisk = true;
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in AssociateLogicalDisk(): " + ex.Message, DebugLog.IndentType.None);
			}
		}
	}

	/// <summary>
	/// One fixed Win32_DiskDrive entry with its partitions and computed free space.
	/// </summary>
	public class PhysicalDiskDrive
	{
		public PhysicalDiskDrive()
		{
			diskPartitions.Clear();
		}

		private List<DiskPartition> diskPartitions = new List<DiskPartition>();

		public string Caption { get; set; }              // Caption (Win32_DiskDrive)
		public string FirmwareRevision { get; set; }     // FirmwareRevision (Win32_DiskDrive)
		public uint Index { get; set; }                  // Index of physical drive (Win32_DiskDrive)
		public string InterfaceType { get; set; }        // InterfaceType
		public string Manufacturer { get; set; }         // Manufacturer
		public string Model { get; set; }                // Model
		public string Name { get; set; }                 // Name  eg. \\.\PHYSICALDRIVE0
		public uint Partitions { get; set; }             // Partitions
		public string SerialNumber { get; set; }         // SerialNumber
		public ulong Size { get; set; }                  // Size
		public ulong FreeSpace { get; set; }             // Logical Free space (HP Specific). Size within a physical disk drive that can contain file and directory data, and that has not yet been allocated.

		public bool HasAssociatedPartition { get; set; }
		public List<DiskPartition> DiskPartitions { get { return diskPartitions; } }

		/// <summary>
		/// Same sum one level up: drive size minus each partition's size plus that partition's
		/// computed free space.
		/// </summary>
		internal void AssociatePartitions(string relativePath)
		{
			try
			{
				diskPartitions.Clear();
				HasAssociatedPartition = false;
				FreeSpace = Size; // FYI for N GB Disk Drive only (X GB approx) will be managed as it is computed via the Win32_LogicalDisk SIze and FreeSpace.

				using (ManagementObjectSearcher relationshipSearcher = new ManagementObjectSearcher(string.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition", relativePath)))
				using (ManagementObjectCollection partitionObjects = relationshipSearcher.Get())
				{
					foreach (ManagementObject queryObj in partitionObjects)
					{
						DiskPartition diskPartition = new DiskPartition();

						diskPartition.Index = Convert.ToUInt32(queryObj.Properties["Index"].Value);

						diskPartition.IsBootable = Convert.ToBoolean(queryObj.Properties["Bootable"].Value);
						diskPartition.Bootable = diskPartition.IsBootable ? CommonUtils.GetTranslationFor("OSC_Yes") : CommonUtils.GetTranslationFor("OSC_No");

						diskPartition.IsBootPartition = Convert.ToBoolean(queryObj.Properties["BootPartition"].Value);
						diskPartition.BootPartition = diskPartition.IsBootPartition ? CommonUtils.GetTranslationFor("OSC_Yes") : CommonUtils.GetTranslationFor("OSC_No");

						diskPartition.IsPrimaryPartition = Convert.ToBoolean(queryObj.Properties["PrimaryPartition"].Value);
						diskPartition.PrimaryPartition = diskPartition.IsPrimaryPartition ? CommonUtils.GetTranslationFor("OSC_Yes") : CommonUtils.GetTranslationFor("OSC_No");

						diskPartition.Size = Convert.ToUInt64(queryObj.Properties["Size"].Value);
					
						// Has to run before the partition's FreeSpace is read below.
						diskPartition.AssociateLogicalDisk(queryObj.Path.RelativePath); // Logical Disk := "DeviceID" property of Win32_LogicalDisk association class of Win32_DiskPartition

						diskPartitions.Add(diskPartition);
					
						// Computing FreeSpace
						FreeSpace -= diskPartition.Size;
						FreeSpace += diskPartition.FreeSpace;
					}
				}
				if (diskPartitions.Count > 0)
				{
					HasAssociatedPartition = true;
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in AssociatePartitions(): " + ex.Message, DebugLog.IndentType.None);
			}
		}
	}

	/// <summary>
	/// Builds the drive, partition and volume tree for fixed disks only.
	/// </summary>
	public class PhysicalDiskDriveManager
	{
		public PhysicalDiskDriveManager()
		{
			physicalDiskDrives.Clear();
		}

		private List<PhysicalDiskDrive> physicalDiskDrives = new List<PhysicalDiskDrive>();

		public List<PhysicalDiskDrive> PhysicalDiskDrives { get { return physicalDiskDrives; } }

		/// <summary>
		/// A WMI failure is only logged and leaves whatever drives were added before it.
		/// </summary>
		public void SearchPhysicalDiskDrives()
		{
			try
			{
				physicalDiskDrives.Clear();

				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE MediaType Like '%Fixed%'"))
				using (ManagementObjectCollection diskDriveObjects = searcher.Get())
				{
					foreach (ManagementObject queryObj in diskDriveObjects)
					{
						PhysicalDiskDrive physicalDiskDrive = new PhysicalDiskDrive();
					
						physicalDiskDrive.Caption = Convert.ToString(queryObj.Properties["Caption"].Value); 
						physicalDiskDrive.FirmwareRevision = Convert.ToString(queryObj.Properties["FirmwareRevision"].Value);
						physicalDiskDrive.Index = Convert.ToUInt32(queryObj.Properties["Index"].Value);
						physicalDiskDrive.InterfaceType = Convert.ToString(queryObj.Properties["InterfaceType"].Value);
						physicalDiskDrive.Manufacturer = Convert.ToString(queryObj.Properties["Manufacturer"].Value);
						physicalDiskDrive.Model = Convert.ToString(queryObj.Properties["Model"].Value);					
						physicalDiskDrive.Name = Convert.ToString(queryObj.Properties["Name"].Value);
						physicalDiskDrive.Partitions = Convert.ToUInt32(queryObj.Properties["Partitions"].Value);
						physicalDiskDrive.SerialNumber = Convert.ToString(queryObj.Properties["SerialNumber"].Value);
						physicalDiskDrive.Size = Convert.ToUInt64(queryObj.Properties["Size"].Value);

						physicalDiskDrive.AssociatePartitions(queryObj.Path.RelativePath); // DiskPartitions := "DeviceID" property of Win32_DiskPartition association class of Win32_DiskDrive
					
						physicalDiskDrives.Add(physicalDiskDrive);
					}
				}
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Exception in SearchPhysicalDiskDrives(): " + ex.Message, DebugLog.IndentType.None);
			}
		}
	}
}

/*
 * Builds a snapshot of the machine's memory from WMI in the constructor and exposes it through
 * read-only properties. Win32_PhysicalMemoryArray gives the slot count and maximum capacity.
 * Win32_PhysicalMemory gives one MemoryBank per module, and each module's capacity is added to
 * InstalledMemory. Slots that no module fills become empty MemoryBank entries. Any exception ends
 * the constructor early and is only logged, leaving whatever was built up to that point.
 */
using HP.SupportFramework.Common.Utilities;
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;


namespace BrisaZa.Models
{
    public class SystemMemoryConfiguration
    {
        private PhysicalMemoryArray physicalMemoryArray;

        private MemoryBank[] arrayMemoryBanks;

        /// <summary>
        /// The sum of every module's Capacity as WMI reports it; it is 0 when no module was read.
        /// </summary>
        private ulong installedMemory;

        public SystemMemoryConfiguration()
        {
            try
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Enter SystemMemoryConfiguration()", DebugLog.IndentType.None);
                }
                this.installedMemory = 0;
                this.physicalMemoryArray = new PhysicalMemoryArray();
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM win32_PhysicalMemoryArray"))
                using (ManagementObjectCollection memoryArrays = managementObjectSearcher.Get())
                {
                    // When WMI returns several arrays, each one overwrites the values of the
                    // previous one, so the last array wins.
                    foreach (ManagementObject managementObject in memoryArrays)
                    {
                        // byte.Parse throws for a count above 255, and ToString throws on a
                        // missing value; either way the constructor ends before any bank is built.
                        this.physicalMemoryArray.MemoryDevices = byte.Parse(managementObject["MemoryDevices"].ToString());
                        try
                        {
                            // MaxCapacityEx is tried first. If it is missing or cannot be parsed,
                            // the bare catch falls back to MaxCapacity, and a failure there ends
                            // the constructor.
                            this.physicalMemoryArray.MaxCapacity = ulong.Parse(managementObject["MaxCapacityEx"].ToString());
                        }
                        catch
                        {
                            this.physicalMemoryArray.MaxCapacity = ulong.Parse(managementObject["MaxCapacity"].ToString());
                        }
                    }
                }
                // Sized from the last array's slot count; if WMI returns no array, MemoryDevices
                // stays 0 and the array starts empty.
                this.arrayMemoryBanks = new MemoryBank[physicalMemoryArray.MemoryDevices];
                byte index = 0;
                using (ManagementObjectSearcher managementObjectSearcher2 = new ManagementObjectSearcher("SELECT * FROM win32_PhysicalMemory"))
                using (ManagementObjectCollection memoryModules = managementObjectSearcher2.Get())
                {
                    foreach (ManagementObject managementObject in memoryModules)
                    {
                        MemoryBank memoryBank = new MemoryBank();
                        // Modules are placed in slots by the order WMI returns them, not by
                        // DeviceLocator. If more modules are returned than slots, the array grows
                        // to hold them.
                        memoryBank.Index = index++;
                        // The label is a translated template filled with the zero-based index, so
                        // the first slot gets index 0.
                        memoryBank.Label = string.Format(CommonUtils.GetTranslationFor("OSC_Physical_Installed_Memory_Bank"), memoryBank.Index);
                        memoryBank.Capacity = ulong.Parse(managementObject["Capacity"].ToString());
                        // A module that reports no manufacturer or speed keeps "" and 0, as an
                        // empty slot does.
                        memoryBank.Manufacturer = Convert.ToString(managementObject["Manufacturer"]);
                        memoryBank.Speed = Convert.ToUInt32(managementObject["Speed"]);
                        memoryBank.Status = CommonUtils.GetTranslationFor("OSC_Memory_Bank_Used");
                        memoryBank.DeviceLocator = Convert.ToString(managementObject["DeviceLocator"]);
                        this.installedMemory += memoryBank.Capacity;

                        // For example, with MemoryDevices at 2 and three modules returned, the
                        // third module gets Index 2, the array is resized to length 3, and the
                        // module goes into the new last slot.
                        if (memoryBank.Index >= this.arrayMemoryBanks.Length)
                        {
                            Array.Resize(ref this.arrayMemoryBanks, memoryBank.Index + 1);
                        }
                        this.arrayMemoryBanks[memoryBank.Index] = memoryBank;
                    }
                }

                // Every index that no module filled gets an empty-slot bank. For example, four
                // slots and two modules give banks 0 and 1 as used and banks 2 and 3 as empty with
                // capacity 0, and InstalledMemory equals the two modules' capacities added
                // together.
                for (byte idx = 0; idx < this.arrayMemoryBanks.Length; idx++)
                {
                    if (this.arrayMemoryBanks[idx] == null)
                    {
                        this.arrayMemoryBanks[idx] = new MemoryBank();
                        this.arrayMemoryBanks[idx].Index = idx;
                        this.arrayMemoryBanks[idx].Label = string.Format(CommonUtils.GetTranslationFor("OSC_Physical_Installed_Memory_Bank"), idx);
                        this.arrayMemoryBanks[idx].Status = CommonUtils.GetTranslationFor("OSC_Memory_Bank_Empty");
                    }
                }
            }
            catch (Exception e)
            {
                // Reaching this point skips the gap-filling loop, so MemoryBanks may be null or
                // may contain null entries.
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in SystemMemoryConfiguration(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }

        public MemoryBank[] MemoryBanks
        {
            get
            {
                return this.arrayMemoryBanks;
            }
        }

        public PhysicalMemoryArray PhysicalMemoryArray
        {
            get
            {
                return this.physicalMemoryArray;
            }
        }

        public ulong InstalledMemory
        {
            get
            {
                return this.installedMemory;
            }
        }
    }
}

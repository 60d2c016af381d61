/*
 * Describes the memory array through its maximum capacity and slot count, both set by
 * SystemMemoryConfiguration, plus a translated caption.
 */
using System.Net.NetworkInformation;

namespace BrisaZa.Models
{
    public class PhysicalMemoryArray
    {
        private ulong _maxCapacity;
        private byte _memoryDevices;

        public PhysicalMemoryArray()
        {
        }

        public string Caption
        {
            // The translation is looked up again on every read rather than stored.
            get { return CommonUtils.GetTranslationFor("OSC_Physical_Memory_Array_Caption"); }
        }

        public ulong MaxCapacity
        {
            get
            {
                return this._maxCapacity;
            }
            set
            {
                this._maxCapacity = value;
            }
        }

        /// <summary>
        /// Stored as a byte, so it cannot hold more than 255 slots; SystemMemoryConfiguration sizes
        /// its bank array from this value.
        /// </summary>
        public byte MemoryDevices
        {
            get
            {
                return this._memoryDevices;
            }
            set
            {
                this._memoryDevices = value;
            }
        }
    }
}

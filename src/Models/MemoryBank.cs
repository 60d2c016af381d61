/*
 * Describes one memory slot: its label, zero-based index, capacity, manufacturer, speed, status
 * text and device locator, each behind a plain property. SystemMemoryConfiguration fills one of
 * these for each installed module and one for each empty slot.
 */
using Microsoft.Win32;
using System;
using System.Net.NetworkInformation;

namespace BrisaZa.Models
{
    public class MemoryBank
    {
        private string _label;
        private byte _index;
        private ulong _capacity;
        private string _manufacturer;
        private uint _speed;
        private string _status;
        private string _deviceLocator;

        /// <summary>
        /// Only capacity, manufacturer and speed get defaults (0, "" and 0), which is what an empty
        /// slot reports; label, status and locator stay null until they are set.
        /// </summary>
        public MemoryBank()
        {
            this._capacity = 0;
            this._manufacturer = string.Empty;
            this._speed = 0;
        }

        public string Label
        {
            get
            {
                return this._label;
            }
            set
            {
                this._label = value;
            }
        }

        /// <summary>
        /// Stored as a byte, so slot indexes run from 0 to 255.
        /// </summary>
        public byte Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        /// <summary>
        /// Holds whatever SystemMemoryConfiguration parsed from the WMI Capacity property; this
        /// class converts no units.
        /// </summary>
        public ulong Capacity
        {
            get
            {
                return this._capacity;
            }
            set
            {
                this._capacity = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return this._manufacturer;
            }
            set
            {
                this._manufacturer = value;
            }
        }

        public uint Speed
        {
            get
            {
                return this._speed;
            }
            set
            {
                this._speed = value;
            }
        }

        public string Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        public string DeviceLocator
        {
            get { return this._deviceLocator; }
            set { this._deviceLocator = value; }
        }
    }
}

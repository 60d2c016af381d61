/*
 * SoftwareItem holds an installed program's name, publisher and version. The comparer treats two
 * items as equal when Name and Version match, ignoring Publisher, and hashes Name alone so that
 * equal items always hash alike. A null Name makes GetHashCode throw.
 */
using System;

namespace BrisaZa.Models
{
    public class SoftwareItem
    {
        public string Name { get; set; }
        public string Publisher { get; set; }
        public string Version { get; set; }

        public SoftwareItem() { }
    }

    class SoftwareItemComparer : System.Collections.Generic.IEqualityComparer<SoftwareItem>
    {
        public bool Equals(SoftwareItem item1, SoftwareItem item2)
        {
            return (item1.Name == item2.Name && item1.Version == item2.Version);
        }

        public int GetHashCode(SoftwareItem item)
        {
            return item.Name.GetHashCode();
        }
    }
}

/*
 * Wraps a single settable BankDetails string, and its constructor does nothing.
 */
namespace BrisaZa.Models
{
    public class MemoryBankDetails
    {
        public string BankDetails
        {
            get;
            set;
        }

        public MemoryBankDetails()
        {
        }
    }
}

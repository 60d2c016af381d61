/*
 * Holds one antivirus detail string as a settable model property.
 */
namespace BrisaZa.Models
{
    public class AntivirusDetailsInfo
    {
        public string AntivirusDetail { get; set; }
    }
}

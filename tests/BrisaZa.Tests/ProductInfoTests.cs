/*
 * Checks the flags derived from an antivirus product state and the name derived from an OfficeInfo
 * version number.
 */
using BrisaZa.Models;
using Xunit;

namespace BrisaZa.Tests
{
    public class ProductInfoTests
    {
        [Fact]
        public void AntivirusProductStateGivesEnabledAndUpdated()
        {
            AntivirusInfo active = new AntivirusInfo { State = 0x061100 };
            AntivirusInfo snoozedAndOutdated = new AntivirusInfo { State = 0x061010 };
            AntivirusInfo off = new AntivirusInfo { State = 0x060100 };

            // Each state value is checked against the flags its variable name gives it: the
            // snoozed value still counts as enabled but not as updated.
            Assert.True(active.isEnabled && active.isUpdated);
            Assert.True(snoozedAndOutdated.isEnabled);
            Assert.False(snoozedAndOutdated.isUpdated);
            Assert.False(off.isEnabled);
        }

        [Fact]
        public void OfficeVersionGivesItsName()
        {
            OfficeInfo office = new OfficeInfo { Version = "16" };

            Assert.Equal("Office 2016", office.Name);
            // A version the table lacks, as Office 2019 reports, still gives a name.
            Assert.Equal("Office 19", new OfficeInfo { Version = "19" }.Name);
        }
    }
}

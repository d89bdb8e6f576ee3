/*
 * Checks that a player report reaches the native module with both GUIDs, the category number and
 * the description in their places.
 */
using NorlaRen.Server.Scout;
using Xunit;

namespace NorlaRen.Server.Tests
{
    public class ScoutTests : ServerTest
    {
        [Fact]
        public void PlayerReportReachesTheModuleWithItsValues()
        {
            Server.Scout.SendPlayerReport("reported-guid", "reporting-guid", (PlayerReportCategory)7, "wall hack");

            Assert.Equal("Test [Debug] SendPlayerReport: reported 'reported-guid', reporting 'reporting-guid', " +
                "category 7, description 'wall hack'", Logged[^1]);
        }
    }
}

/*
 * Checks that CommandArgs keeps the parsed arguments for GetArgs and that a failed parse leaves it
 * empty.
 */
using Xunit;

namespace Uninstall.Tests
{
    public class CommandArgsTests
    {
        [Fact]
        public void TryParseFrom_ReadsTheAppLocationAndGetArgsGivesItBack()
        {
            Assert.True(CommandArgs.TryParseFrom(new[] { "--app-location", "/opt/app" }));
            Assert.Equal("/opt/app", CommandArgs.Value.AppLocation);
            Assert.Equal(new[] { "--app-location", "/opt/app" }, CommandArgs.GetArgs());

            // The flag comes with no value, and the test expects this to fail.
            Assert.False(CommandArgs.TryParseFrom(new[] { "--set-uninstallpath" }));
            Assert.Empty(CommandArgs.GetArgs());
        }
    }
}

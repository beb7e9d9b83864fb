/*
 * Checks that both survey commands set Result and then call CloseAction once each, with entries 1
 * and 3 of itemData ticked.
 */
using Uninstall.ViewModels;
using Xunit;

namespace Uninstall.Tests
{
    public class UninstallInfomatVMTests
    {
        [Fact]
        public void SurveyCommands_CloseWithTheirResult()
        {
            // CloseAction is replaced with a counter, so each command's call to it is counted.
            var vm = new UninstallInfomatVM { Mails = "me@example.org" };
            var closed = 0;
            vm.CloseAction = () => closed++;
            vm.itemData[1].IsSelect = true;
            vm.itemData[3].IsSelect = true;

            vm.SendReportInstallCMD.Execute(null);
            Assert.True(vm.Result);
            Assert.Equal(1, closed);

            vm.SendReportCMD.Execute(null);
            Assert.False(vm.Result);
            Assert.Equal(2, closed);
        }
    }
}

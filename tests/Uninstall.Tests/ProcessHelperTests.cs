/*
 * Checks that ProcessHelper.TryExecute returns true within ten seconds when the child fills both
 * stdout and stderr with 200000 bytes each.
 */
using System;
using System.Threading.Tasks;
using Uninstall.Utils;
using Xunit;

namespace Uninstall.Tests
{
    public class ProcessHelperTests
    {
        [Fact]
        public void TryExecute_WaitsForAChildThatWritesMoreThanThePipeHolds()
        {
            var run = Task.Run(() => ProcessHelper.TryExecute("sh", "-c \"head -c 200000 /dev/zero; head -c 200000 /dev/zero >&2\"", null, true));

            Assert.True(run.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(run.Result);
        }
    }
}

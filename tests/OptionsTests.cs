using Common;
using Microsoft.Win32;
using RalsaBex.Models;
using Xunit;

namespace Backend.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void WrittenLicenseKeyIsReadBackByTheNextOptions()
        {
            Registry.CurrentUser.DeleteSubKeyTree(ConstantPaths.WorkDownloaderRegistryKey, false);
            var options = new Options { LicenseKey = "KEY-1" };
            options.WriteToRegistry();
            Assert.Equal("KEY-1", new Options().LicenseKey);
        }
    }
}

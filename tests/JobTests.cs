using System.IO;
using companion_start;
using companion_xamarin.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace companion_tests
{
    public class JobTests
    {
        static readonly Driver driver = Driver.Start(Directory.CreateTempSubdirectory().FullName);

        [Fact]
        public void AppStartsOnTheWelcomeWizard()
        {
            Assert.Contains("WelcomePage", driver.Execute("show"));
        }

        [Fact]
        public void BluetoothAddressTextNeedsTwelveHexDigits()
        {
            Assert.True(BTHelper.IsBlueToothAddressTextValid("0005A1B2C3D4"));
            Assert.False(BTHelper.IsBlueToothAddressTextValid("00:05:A1:B2:C3:D4"));
        }

        [Fact]
        public void DeviceRecordIsParsed()
        {
            var detail = ScannerProperties.ParseJsonToDeviceDetail(
                "{\"IsRegistered\":true,\"Warranty\":{\"Description\":\"w\",\"EndDate\":\"2027-06-30\"},\"Product\":{\"Description\":\"ElriZo D750, x\",\"SerialNumber\":\"S1\"}}");
            Assert.True(detail.IsRegistered);
            Assert.Equal("S1", detail.SerialNumber);
        }
    }
}

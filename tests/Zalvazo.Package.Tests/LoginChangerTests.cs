using System;
using Xunit;
using Zalvazo.Package.ECFiles.Commons;
using Zalvazo.Package.ECFiles.ProcessHandler;

namespace Zalvazo.Package.Tests
{
    public class LoginChangerTests
    {
        [Fact]
        public void KeepsTheAddressAndPortBytes()
        {
            LoginChanger.ChangeLoginIP(0, "127.0.0.1", "2593");

            Assert.Equal(new byte[] { 127, 0, 0, 1 }, ProcessStaticData.IpAdress);
            Assert.Equal(new byte[] { 0x21, 0x0A }, ProcessStaticData.Port);

            Assert.Throws<FormatException>(() => LoginChanger.ChangeLoginIP(0, "127.0.0.2", "port"));
            Assert.Equal(new byte[] { 127, 0, 0, 2 }, ProcessStaticData.IpAdress);
        }
    }
}

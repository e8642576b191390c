using Xunit;

namespace TheBalancer.Tests
{
    public class StartTest
    {
        [Fact]
        public void FromAFreshDeviceTheAppReachesHomeAndCreatesTheDefaultUser()
        {
            using var device = new Device();
            Assert.Contains("Home (*)", device.Screen);
            Assert.Contains("#1 Fennolin User", device.Do("tap Users"));
        }
    }
}

/*
 * Checks the app's start. A fresh Device reaches Home and lists the default user. A second Device
 * on the same folder starts the app again, and the camera still opens after its permission was
 * revoked.
 */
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

        [Fact]
        public void APermissionTurnedOffInTheSettingsIsAskedForAgainAtTheNextStart()
        {
            using var device = new Device();
            device.Do("revoke camera");
            var again = new Device(folder: device.Folder);
            again.Do("tap Recipes");
            again.Do("tap plus_icon");
            again.Do("tap Photo");
            Assert.Contains("the camera is open", again.Do("answer Take Photo"));
            again.Do("quit");
        }
    }
}

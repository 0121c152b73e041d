using System.Linq;
using Android;
using Xunit;

namespace HokmAndroid.Tests
{
    public class LoginTests
    {
        [Fact] // job 2: log in
        public void LogInReachesTheLobbyAndSavesTheUserName()
        {
            App.Lobby();
            Assert.Equal(5, Hokm.GroupNumber);
            Assert.Contains("ali", System.IO.File.ReadAllText(System.IO.Path.Combine(Device.DataDir, "shared_prefs", "hokm.xml")));
        }
    }
}

using System.IO;
using System.Linq;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using Stubs.Server;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in's start: the shipped settings load, their API map reaches Service, and the saved token
    /// is probed the way the ribbon's auto-login does it.
    /// </summary>
    [Collection("Service")]
    public class StartTests
    {
        [Fact]
        public void SavedTokenIsProbedAgainstTheServiceTheSettingsName()
        {
            SettingHelper.Init(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources", "Addin.setting"), typeof(SettingRoot), false);
            var setting = (SettingRoot)SettingHelper.setting;
            Service.ApiMapping = setting.Systemd.Network.ApiMaps.ToDictionary(x => x.Key, x => x.Value);

            using (var server = new QuadalorServer(setting.Systemd.Network.ApiEndPoint.Values))
            {
                server.Start();
                string token = server.SignIn("reader");
                var valid = Service.GetWordList(CustomizeWordTypes.Common, "", new Account { Id = "reader", Token = token }).Result;
                var stale = Service.GetWordList(CustomizeWordTypes.Common, "", new Account { Id = "reader", Token = "stale" }).Result;

                Assert.Equal(200, valid.code);
                Assert.Contains("token", stale.GetMessage().ToLower());
            }
        }
    }
}

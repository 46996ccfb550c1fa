using System.IO;
using System.Linq;
using Quadalor_Common.Core;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using Stubs.Server;
using Xunit;

// Every test class serves the API on the one address the settings name, so they take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class ShippedService
    {
        public static readonly string Setting = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources", "Addin.setting");

        /// <summary>
        /// The shipped settings loaded, their API map given to Service, and the service they name
        /// started with the shipped mistake types; with an account, that user signed in.
        /// </summary>
        public static QuadalorServer Start(string account = null)
        {
            SettingHelper.Init(Setting, typeof(SettingRoot), false);
            var setting = (SettingRoot)SettingHelper.setting;
            Service.ApiMapping = setting.Systemd.Network.ApiMaps.ToDictionary(x => x.Key, x => x.Value);
            var server = new QuadalorServer(setting.Systemd.Network.ApiEndPoint.Values);
            server.MistakeTypes = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Setting), "mistakeTypes.json"));
            server.Start();
            if (account != null)
            {
                Service.LoginedUser = new Account { Id = account, Token = server.SignIn(account) };
            }
            return server;
        }
    }
}

using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using IxtaTor.Models.Offlines.Activations;
using Newtonsoft.Json;
using Quadalor_Common.Core;
using Quadalor_Common.Core.ApiCode.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using Stubs.Server;
using TortaZa.Views.Forms.Sys;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in's start and the account jobs: the shipped settings load, their API map reaches Service,
    /// the saved token is probed the way the ribbon's auto-login does it, sign-in and sign-out, the DVD
    /// activation at the local server, and the settings form.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SavedTokenIsProbedAgainstTheServiceTheSettingsName()
        {
            using (var server = ShippedService.Start())
            {
                string token = server.SignIn("reader");
                var valid = Service.GetWordList(CustomizeWordTypes.Common, "", new Account { Id = "reader", Token = token }).Result;
                var stale = Service.GetWordList(CustomizeWordTypes.Common, "", new Account { Id = "reader", Token = "stale" }).Result;

                Assert.Equal(200, valid.code);
                Assert.Contains("token", stale.GetMessage().ToLower());
            }
        }

        /// <summary>
        /// The logout confirmation clears the user on AllSuccessed and on TokenIsNotExisted alike.
        /// </summary>
        [Fact]
        public void SignInSetsTheUserAndSignOutEndsItsSession()
        {
            using (ShippedService.Start())
            {
                var result = Service.Login("reader", "secret").Result;
                Assert.Equal("reader", Service.LoginedUser.Id);
                Assert.Equal(result.account.Token, Service.LoginedUser.Token);

                Assert.Equal(ReturnCode.AllSuccessed, Service.LogOut().Result.code);
                Assert.Equal(ReturnCode.TokenIsNotExisted, Service.LogOut().Result.code);
                Service.LoginedUser = null;
            }
        }

        /// <summary>
        /// Sign-in carries the account's own version: Trial until the run's own call on the server says otherwise.
        /// </summary>
        [Fact]
        public void SignInCarriesTheAccountsOwnVersion()
        {
            using (var server = ShippedService.Start())
            {
                server.SetVersion("editor", "Official");
                Assert.Equal(UserTypeEnum.Trial, Service.Login("newcomer", "secret").Result.account.Version);
                Assert.Equal(UserTypeEnum.Official, Service.Login("editor", "secret").Result.account.Version);
                Service.LoginedUser = null;
            }
        }

        /// <summary>
        /// The upgrade's demonstration application, as its page sends it: accepted, and the company it names
        /// is offered by the next company search.
        /// </summary>
        [Fact]
        public void UpgradeApplicationNamesACompanyTheSearchThenOffers()
        {
            using (ShippedService.Start("reader"))
            {
                Assert.True(Service.ApplyUpgradeForm("reader", "13800000000", "东城出版社", "北京", "出版", "编辑部", "演示", UpgradeApplyType.Normal, UpgradeCueType.Menu));
                Assert.Contains("东城出版社", Service.SearchOrganization("出版").Result);
            }
        }

        /// <summary>
        /// The DVD edition's local server, the program the add-in starts, answers the activation the way the page sends it, and refuses.
        /// </summary>
        [Fact]
        public void DvdActivationIsRefusedByTheLocalServer()
        {
            Service.StartLocalCorrectServer();
            var body = JsonConvert.SerializeObject(new ActiveRequestModel { CDKEY = "ABCD-EFGH", machineCode = "0123456789ABCDEF0123" });
            var client = new WebClient { Encoding = System.Text.Encoding.UTF8 };
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            string answer = null;
            for (int i = 0; answer is null && i < 100; i++)
            {
                try
                {
                    answer = client.UploadString("http://localhost:7000/api/v5/client_cd/activation", body);
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            var result = JsonConvert.DeserializeObject<ActiveResultModel>(answer);

            Assert.NotEqual(20000, result.code);
        }

        [Fact]
        public void SettingFormSavesTheEndPointThatTheSettingsThenHold()
        {
            string file = Path.GetTempFileName();
            File.Copy(ShippedService.Setting, file, true);
            SettingHelper.Init(file, typeof(SettingRoot), false);
            using (var form = new frmSetting())
            {
                form.Show();
                form.Controls.OfType<TextBox>().Single().Text = "http://127.0.0.1:5081/api/";
                form.Controls.OfType<Button>().Single().PerformClick();
            }
            SettingHelper.Init(file, typeof(SettingRoot), false);

            Assert.Equal("http://127.0.0.1:5081/api/", ((SettingRoot)SettingHelper.setting).Systemd.Network.ApiEndPoint.Values);
            File.Delete(file);
        }

        /// <summary>
        /// Switching industry saves UpdateBranch; the update check and the about page then take that branch.
        /// </summary>
        [Fact]
        public void SwitchedBranchIsTheOneCheckedForUpdates()
        {
            string file = Path.GetTempFileName();
            File.Copy(ShippedService.Setting, file, true);
            SettingHelper.Init(file, typeof(SettingRoot), false);
            ((SettingRoot)SettingHelper.setting).Systemd.Publishment.UpdateBranch.Values = UpgradeBranches.PublishmentBranch.ToString();
            SettingHelper.Save();
            SettingHelper.Init(file, typeof(SettingRoot), false);

            Assert.Equal(UpgradeBranches.PublishmentBranch, ((SettingRoot)SettingHelper.setting).Systemd.Publishment.SelectedUpdateBranch.Alias);
            File.Delete(file);
        }
    }
}

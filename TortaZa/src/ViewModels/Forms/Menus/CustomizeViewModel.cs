/*
 * Opens the custom dictionary feature by one of three paths. Trial users get an upgrade prompt;
 * when the old-way feature version is configured, a token-authenticated login URL is opened
 * through Process.Start; otherwise a resizable modal window hosts the dictionary manager for the
 * configured custom word types. UpgradeLevelSubmit then shows either the upgraded-account view or
 * the 1100 by 650 upgrade-level view, again depending on the logged-in user's version.
 */
using System.Diagnostics;
using System.Windows;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models.Accounts;
using IxtaTor.Views.Domains;
using IxtaTor.Views.Presentations.Page.Customize;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class CustomizeViewModel : IInvocable
    {
        public void Invoke()
        {
            // The trial check runs first and returns early, so trial users never reach either
            // dictionary path. Any prompt result other than true simply returns.
            if (Service.LoginedUser != null && Service.LoginedUser.Version == UserTypeEnum.Trial)
            {
                var results = QuadalorMessageBox.Fail(ErrorMap.GetErrorText(ErrorMaps.NotUpdateLevel), true, "提示", 360, 210);
                if (results == true)
                {
                    UpgradeLevelSubmit();
                }
                return;
            }
            else if (App.Setting.Systemd.Feature.Customize.GetValues<FeatureCustomizeVersions>() == FeatureCustomizeVersions.OldWay)
            {
                // Result blocks on the token request. When the response is not an
                // ApiTokenAuthentication, including when it is null, nothing is opened.
                if (Service.TokenAuthentication(TokenAuthenticationTargetTypes.Customize).Result is ApiTokenAuthentication result)
                {
                    string url = result.data.login_url;
                    if (App.Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.ToOfficeV10)
                    {
                        // On the ToOfficeV10 line the returned login_url is treated as relative
                        // and is prefixed with the configured endpoint. Before prefixing, every
                        // occurrence of "api" is removed from the endpoint (not only a path
                        // segment) and trailing slashes are trimmed.
                        url = App.Setting.Systemd.Network.ApiEndPoint.Values.Replace("api", string.Empty).TrimEnd('/') + url;
                    }
                    Process.Start(url);
                }
                return;
            }

            MainWindowV00 window = new MainWindowV00();
            window.ViewModel.Initialize();
            window.ViewModel.AddContent(new DicManagerView(window, App.Setting.Systemd.CustomWordTypes), "");
            window.ResizeMode = ResizeMode.CanResize;
            window.Height = 500;
            window.Width = 468;
            window.ShowDialog();
            return;
        }

        public void UpgradeLevelSubmit()
        {
            var win = new MainWindowV00();
            if (Service.LoginedUser != null && Service.LoginedUser.Version != UserTypeEnum.Trial)
            {
                var upgraded = new UpgradedView(win);
                win.Width = 460;
                win.Height = 360;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.ViewModel.AddContent(upgraded, "");
                win.ViewModel.Initialize();
                if (win.ShowDialog().HasValue)
                {
                    win.Close();
                }
            }
            else
            {
                var view = new UpgradeLevelView(win);
                win.ViewModel.AddContent(view, "");
                win.Width = 1100;
                win.Height = 650;
                win.ViewModel.Initialize();
                if (win.ShowDialog().GetValueOrDefault())
                {
                    win.Close();
                }
            }
        }
    }
}

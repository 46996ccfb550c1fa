using Newtonsoft.Json;
using Quadalor_Common.Common;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Customize;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// Chooses the colour of the mistake marks for each mistake level; the colours are saved under
    /// Custom.Theme in the settings, where the marks read them.
    /// </summary>
    public class ThemeColorSelectorViewModel : IInvocable
    {
        public ColorSelectorView Control { get; set; }

        public BaseWindow Host { get; set; }

        /// <summary>
        /// A copy of the saved colours that the page edits; confirming saves it.
        /// </summary>
        public ThemeSetting Theme { get; set; }

        public CommandBase ConfirmCommand => new CommandBase
        {
            CommandAction = () =>
            {
                App.Setting.Custom.Theme = Theme;
                SettingHelper.Save();
                Host.Close();
            }
        };

        public CommandBase CancelCommand => new CommandBase { CommandAction = () => Host.Close() };

        public void Invoke()
        {
            Theme = JsonConvert.DeserializeObject<ThemeSetting>(JsonConvert.SerializeObject(App.Setting.Custom.Theme));
            var window = new MainWindowV00();
            window.ViewModel.Initialize();
            var view = new ColorSelectorView { ViewModel = this };
            view.Initialize(window);
            window.ViewModel.AddContent(view, "");
            window.Width = 420;
            window.Height = 400;
            window.ShowDialog();
        }
    }
}

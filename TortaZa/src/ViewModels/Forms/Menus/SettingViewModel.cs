/*
 * Shows the Windows Forms settings dialog modally, centered on screen. The using block disposes
 * the form once the dialog closes.
 */
using System.Windows.Forms;
using Quadalor_Common.Interfaces.Menus;
using TortaZa.Views.Forms.Sys;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class SettingViewModel : IInvocable
    {

        public void Invoke()
        {
            using (frmSetting frmSetting = new frmSetting())
            {
                frmSetting.StartPosition = FormStartPosition.CenterScreen;
                frmSetting.ShowDialog();
            }
        }
    }
}

/*
 * Toggles the task pane of the active document's assembly by inverting its TaskPanelVisibility
 * flag, so each invocation switches it between shown and hidden.
 */
using Quadalor_Common.Interfaces.Menus;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// 切换显示辅助栏视图命令响应
    /// </summary>
    public class ShowProofViewModel : IInvocable
    {
        public void Invoke()
        {
            DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            documentAssembly.TaskPanelVisibility = !documentAssembly.TaskPanelVisibility;
        }
    }
}

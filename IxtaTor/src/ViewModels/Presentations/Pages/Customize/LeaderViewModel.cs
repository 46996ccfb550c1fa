/*
 * Extends CustomWordViewModel and only replaces Control with a property typed as LeaderView.
 */
using IxtaTor.Views.Presentations.Pages.Customize;

namespace IxtaTor.ViewModels.Presentations.Pages.Customize
{
    /// <summary>
    /// 领导人职务的编辑：CustomWord 为 LeaderModel，其余同 CustomWordViewModel
    /// </summary>
    public class LeaderViewModel : CustomWordViewModel
    {
        /// <summary>
        /// "new" hides the base Control, so code that holds a CustomWordViewModel reference reads
        /// and sets the base property, not this one.
        /// </summary>
        public new LeaderView Control { get; set; }
    }
}

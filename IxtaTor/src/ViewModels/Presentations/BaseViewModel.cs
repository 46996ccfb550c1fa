/*
 * Gives a page view model two references, the BaseWindow hosting the page and the BaseView it
 * drives; both stay null until a caller assigns them.
 */
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.ViewModels.Presentations
{
    /// <summary>
    /// Inherits from NotifyBase, though neither property here raises a change notification when
    /// reassigned.
    /// </summary>
    public class BaseViewModel:NotifyBase
    {
        public BaseWindow Host { get; set; }
        public BaseView Control { get; set; }
        public BaseViewModel()
        {
        }
    }
}

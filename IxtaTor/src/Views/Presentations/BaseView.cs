/*
 * Finds each view's view model by a naming rule, creates it and links it to the host window and
 * this control. It then sets the view model as the data context; any failure is logged instead of
 * thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations
{
    public class BaseView : FrameworkElement
    {
        private IxtaTor.ViewModels.Presentations.BaseViewModel ViewModel { get; set; }

        public BaseView(BaseWindow window)
        {
            LoadViewModel(window);
        }

        private void LoadViewModel(BaseWindow window)
        {
            try
            {
                var className = this.GetType().FullName;

                // Replace changes every "View", namespace included:
                // "IxtaTor.Views.Presentations.XView" becomes
                // "IxtaTor.ViewModels.Presentations.XViewModel".
                var viewModelClassName = className.Replace("View", "ViewModel");
                // A name that is not assembly-qualified is looked up only in the calling assembly
                // and the core library.
                Type viewModelType = Type.GetType(viewModelClassName) ?? throw new NullReferenceException(string.Format("{0} type not exists!", viewModelClassName));

                ViewModels.Presentations.BaseViewModel viewModel = (ViewModels.Presentations.BaseViewModel)viewModelType.Assembly.CreateInstance(viewModelType.FullName)
                    ?? throw new NullReferenceException(string.Format("{0} create instance error!", viewModelClassName));

                this.ViewModel = viewModel;
                this.ViewModel.Host = window;
                this.ViewModel.Control = this;

                this.DataContext = ViewModel;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the view is still built, but with no view
                // model and no data context.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}

using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Forms.Menus;

namespace TortaZa.Views.Presentations.Page.Customize
{
    /// <summary>
    /// ColorSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class ColorSelectorView : UserControl
    {
        private ThemeColorSelectorViewModel viewModel;

        /// <summary>
        /// Initialize reads this property, so it must hold a view model before Initialize runs.
        /// </summary>
        public ThemeColorSelectorViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }

        /// <summary>
        /// Unlike the other views, this one does not create its view model; it takes the caller's.
        /// </summary>
        public ColorSelectorView(BaseWindow host, ThemeColorSelectorViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            Initialize(host);
        }

        /// <summary>
        /// 设置 DataContext 以及 ViewModel 的 Control 和 Host
        /// </summary>
        /// <param name="host"></param>
        public void Initialize(BaseWindow host)
        {
            // DataContext takes whatever ViewModel holds at call time; assigning ViewModel later
            // does not rebind it.
            DataContext = ViewModel;
            ViewModel.Control = this;
            ViewModel.Host = host;
        }

        /// <summary>
        /// Does not call Initialize; a caller assigns ViewModel and then calls Initialize with the
        /// host.
        /// </summary>
        public ColorSelectorView()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask
{
    /// <summary>
    /// PublishingIndustryView.xaml 的交互逻辑: the format check, one inner view per finding kind.
    /// </summary>
    public partial class PublishingIndustryView : UserControl
    {
        public PublishingIndustryView()
        {
            InitializeComponent();
        }
    }
}

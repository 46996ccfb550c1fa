/*
 * Code-behind for an administrative-leader entry that carries a one-based list number and a flag
 * for whether an organization may be added.
 */
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Components.Customize {
    /// <summary>
    /// 行政单位负责人(中央)
    /// </summary>
    public partial class CentralGovernmentLeader : UserControl {
        private int listIndex;
        /// <summary>
        /// 编序号
        /// </summary>
        public int ListIndex {
            get {
                return listIndex;
            }
            set {
                // Stores one more than the value given, so assigning 0 reads back 1.
                listIndex = value + 1;
            }
        }

        private bool isCanAddOrganization;
        /// <summary>
        /// 是否可添加机关(当是封面中的负责人时,不可选择添加机关，false)
        /// </summary>
        public bool IsCanAddOrganization {
            get {
                return isCanAddOrganization;
            }
            // A plain field write with no change notification, so bindings read only the value
            // present when they first evaluate.
            set {
                isCanAddOrganization = value;
            }
        }

        public CentralGovernmentLeader() {
            InitializeComponent();
        }
    }
}

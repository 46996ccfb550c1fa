/*
 * Builds the chapter-heading panel of a proofing task. The constructor creates a matching view by
 * reflection and binds it to this object. Initialize turns each chapter mistake into a
 * TreeNodeViewModel and nests it under its parent to form RootNodes. Headings with a negative
 * ParentId hang under hidden placeholder roots, with hidden nodes filling any outline levels in
 * between. Selecting a node, through SelectItemChangeCommand or SelectedNode, selects the matching
 * MistakeList entry. After the tree is built, the panel status and message are set from
 * MistakeList and the active document's ability list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NPOI.SS.Formula.Functions;
using Quadalor_Common.Common;

using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using IxtaTor.Models.Mistakes;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    public class ChapterViewModel : ProofTaskSubOption
    {


        /// <summary>
        /// Resolves Name with Type.GetType, creates an instance through that type's assembly and
        /// casts it to FrameworkElement for Control, so Name must resolve to a type Type.GetType
        /// can find.
        /// </summary>
        protected void SetControl()
        {
            var objectType = Type.GetType(this.Name);
            var objectAssembly = objectType.Assembly;
            var instance = objectAssembly.CreateInstance(objectType.FullName);
            var view = (FrameworkElement)instance;
            this.Control = view;
        }

        public ChapterViewModel()
        {


            // Name must be set before SetControl reads it, and Control must exist before its
            // DataContext is assigned below.
            this.Name = this.GetViewFullName(this.GetType());

            SetControl();


            this.Title = "章节";
            this.Control.DataContext = this;
        }


        /// <summary>
        /// Mistakes are handled in list order, so a parent heading must come before its children to
        /// be found; a heading whose non-negative ParentId matches no node built so far becomes a
        /// root. Only WordChapterCorrectionMistake entries produce nodes.
        /// </summary>
        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.DEFAULT, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);

            var list = new ObservableCollection<TreeNodeViewModel>();

          

            foreach (var mistake in mistakes)
            {
                WordChapterCorrectionMistake chapter = mistake as WordChapterCorrectionMistake;
             
                if (chapter != null)
                {
                    TreeNodeViewModel item = new TreeNodeViewModel();
                    item.Header = chapter.Word;
                    item.Tag = chapter.Type.desc;
                    item.PageNum = chapter.pageNum;
                    item.NodeId = chapter.nodeId;
                    item.ParentId = chapter.parentId;
                    item.OutlineLevel = chapter.outlineLevel;
                    item.Children = new ObservableCollection<TreeNodeViewModel>();
                    // A hidden parent comes back only when GetParentNodeById has just created a
                    // new placeholder root already holding this item, so that root joins the list;
                    // a visible parent simply gains the item.
                    var parentItem = this.GetParentNodeById(list, item);
                    if (parentItem != null)
                    {
                        if (parentItem.Visible)
                            parentItem.Children.Add(item);
                        else
                            list.Add(parentItem);
                    }
                    else
                    {
                        // Null with a negative ParentId means the item was already placed under an
                        // existing placeholder root, so adding it here would show it twice.
                        if (item.ParentId < 0)
                            continue;
                        list.Add(item);
                    }
                }
            }
            // Assigning the finished collection at once raises a single RootNodes change
            // notification for the bound view.
            RootNodes = list;
            setTaskPanelStatusAndMessage();


        }


        /// <summary>
        /// Returns the node to attach to, or null when no parent is found or when the node was
        /// inserted here already. Negative ParentId values name placeholder roots, which are looked
        /// up only in the top-level list.
        /// </summary>
        private TreeNodeViewModel GetParentNodeById(ObservableCollection<TreeNodeViewModel> list, TreeNodeViewModel node)
        {
            TreeNodeViewModel result = null;
            if (node.ParentId < 0)
            {
                //创建假的树
                if (!FindFakeNode(list, node))
                {
                    // The placeholder root takes the negative ParentId as its own NodeId, so later
                    // headings with the same ParentId find it through FindFakeNode.
                    TreeNodeViewModel fake = new TreeNodeViewModel
                    {
                        NodeId = node.ParentId,
                        ParentId = 0,
                        OutlineLevel = 1,
                        Visible = false,
                        Children = new ObservableCollection<TreeNodeViewModel>()
                    };
                    CreateFakeTree(fake, node);
                    return fake;
                }
                else
                {
                    var pNode = list.First(item => item.NodeId == node.ParentId);
                    var childrenList = pNode.Children;
                    // Walks down the first-child chain of hidden levels to the one just above this
                    // heading. For outline level 4 it descends twice (i = 2, 3), from the level-2
                    // placeholder's children to the level-3 placeholder's children. A level the
                    // chain lacks gets a hidden node, as CreateFakeTree builds them.
                    for (int i = 2; i < node.OutlineLevel; i++)
                    {
                        if (childrenList.Count == 0)
                            childrenList.Add(new TreeNodeViewModel { NodeId = -1, Visible = false, OutlineLevel = i, Children = new ObservableCollection<TreeNodeViewModel>() });
                        childrenList = childrenList[0].Children;
                    }
                    childrenList.Add(node);

                    return null;
                }
            }
            else
            {
                // Searches the whole subtree by recursing into children. A later match replaces an
                // earlier one; a subtree without a match keeps it.
                foreach (var item in list)
                {
                    if (item.NodeId == node.ParentId)
                    {
                        result = item;
                    }
                    else
                    {
                        if (item.Children.Count > 0)
                        {
                            result = GetParentNodeById(item.Children, node) ?? result;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Looks only at the top-level list, where placeholder roots live, for a node whose NodeId
        /// equals node.ParentId.
        /// </summary>
        private bool FindFakeNode(ObservableCollection<TreeNodeViewModel> list, TreeNodeViewModel node)
        {
            var pNode = list.FirstOrDefault(item => item.NodeId == node.ParentId);
            if (pNode == null)
                return false;
            return true;
        }

        /// <summary>
        /// Adds one hidden node per missing outline level, then the original. Example: parent at
        /// level 1, original at level 4: 1+1&lt;4 adds a level-2 node, 2+1&lt;4 adds a level-3 node
        /// under it, and 3+1&lt;4 fails, so the original goes under the level-3 node. An original
        /// at level 2 or less goes directly under the parent.
        /// </summary>
        private void CreateFakeTree(TreeNodeViewModel parent, TreeNodeViewModel original)
        {
            if (parent.OutlineLevel + 1 < original.OutlineLevel)
            {
                TreeNodeViewModel fake = new TreeNodeViewModel
                {
                    NodeId = -1,
                    Visible = false,
                    ParentId = 0,
                    OutlineLevel = parent.OutlineLevel + 1,
                    Children = new ObservableCollection<TreeNodeViewModel>()
                };
                parent.Children.Add(fake);
                CreateFakeTree(fake, original);
            }
            else
            {
                parent.Children.Add(original);
            }
            return;
        }



        /// <summary>
        /// Visible set to false marks placeholder nodes. Children is read without a null check
        /// during parent lookup, so every node built here gets an empty collection.
        /// </summary>
        public class TreeNodeViewModel
        {
            public string Header { get; set; }
            public string Tag { get; set; } = null;
            public bool HasTag { get => !string.IsNullOrEmpty(Tag); }
            public int PageNum { get; set; }
            public int NodeId { get; set; }
            public int ParentId { get; set; }

            public int OutlineLevel { get; set; }

            public bool Visible { get; set; } = true;

            public ObservableCollection<TreeNodeViewModel> Children { get; set; }
        }

        private ObservableCollection<TreeNodeViewModel> rootNodes;

        public ObservableCollection<TreeNodeViewModel> RootNodes
        {
            get { return rootNodes; }
            set
            {
                rootNodes = value;
                NotifyPropertyChanged("RootNodes");
            }
        }


        private TreeNodeViewModel selectedNode;
        /// <summary>
        /// Treats NodeId as a 1-based position in MistakeList: NodeId 3 selects MistakeList[2].
        /// </summary>
        public TreeNodeViewModel SelectedNode
        {
            get { return selectedNode; }
            set
            {
                selectedNode = value;

                // No document selection is made while isModifingAllMistake is set or the list or
                // index is out of range (a hidden placeholder's NodeId is negative).
                if (MistakeList?.Count > 0 && selectedNode.NodeId > 0 && selectedNode.NodeId <= MistakeList.Count && !isModifingAllMistake)
                {
                    CorrectionMistake correctionMistake = MistakeList[selectedNode.NodeId - 1];
                    correctionMistake.SelectMistake();
                }

               
                NotifyPropertyChanged("SelectedNode");
            }
        }


        /// <summary>
        /// A new command object is built on each read; a null parameter leaves the selection
        /// unchanged.
        /// </summary>
        public ICommand SelectItemChangeCommand
        {
            get
            {
                return new CommandBase<object>()
                {
                    CommandAction = new Action<object>((object param) =>
                    {
                        if (param != null)
                            SelectedNode = (TreeNodeViewModel)param;
                    })
                };
            }
        }

        #region 设置侧边栏的状态和内容
        /// <summary>
        /// With mistakes present, ERROR is set only if at least one has IsShow true; otherwise the
        /// no-errors-at-selected-level message is shown. With none, the message depends on whether
        /// the active document's Ability string lists the code 3901.
        /// </summary>
        protected override void setTaskPanelStatusAndMessage()
        {
            base.setTaskPanelStatusAndMessage();

            //设置侧边栏状态
            if (MistakeList.Any())
            {


                int chooseStatus = MistakeList.Count(x => x.IsShow);
                if (chooseStatus == default)
                {
                    Status = TaskPanelStatusEum.DONO_ACTIVE_ERROR;
                    Message = "所选错误级别暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.ERROR;
                    Message = string.Empty;
                }
            }
            else
            {
                var document = Globals.ThisAddIn.GetActiveDocumentAssembly();
                // Split(',') compares whole entries, so 3901 must appear as its own
                // comma-separated item, not inside a longer code.
                if (document != null && document.Ability.Split(',').Contains(3901.ToString()))
                {
                    //无错误提示
                    Status = TaskPanelStatusEum.DONO_ACTIVE_ERROR;
                    Message = "暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.DONO_ACTIVE_ERROR;
                    Message = "暂未勾选当前错误类型";
                }
            }
        }
        #endregion
    }
}

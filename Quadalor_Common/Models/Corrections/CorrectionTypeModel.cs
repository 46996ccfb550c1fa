using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Commons.Structions;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// A node of the correction type tree: the root (ParentId negative), categories, and as leaves
    /// the abilities the service checks, whose SelfId is the ability id.
    /// </summary>
    public class CorrectionTypeModel : NotifyBase, ICloneable
    {
        private ObservableCollection<CorrectionTypeModel> children = new ObservableCollection<CorrectionTypeModel>();
        private bool? selected;
        private bool isReadOnly;

        public int SelfId { get; set; }
        public int ParentId { get; set; } = -1;
        public string Name { get; set; }
        public OptionNodeType NodeType { get; set; }

        /// <summary>
        /// The value an option node carries (a number of characters, for instance).
        /// </summary>
        public string Extend { get; set; }

        /// <summary>
        /// Messages shown when the node is chosen where it may not be.
        /// </summary>
        public Dictionary<string, string> ErrorMessages { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The control shown for the node; null for a sub category.
        /// </summary>
        public object Element { get; set; }
        public LatticeCell Cell { get; set; } = new LatticeCell();

        /// <summary>
        /// Checked, unchecked, or (for a parent) partly checked: null.
        /// </summary>
        public bool? Selected { get => selected; set { selected = value; NotifyPropertyChanged(); } }
        public bool IsReadOnly { get => isReadOnly; set { isReadOnly = value; NotifyPropertyChanged(); } }
        public ObservableCollection<CorrectionTypeModel> Children { get => children; set { children = value ?? new ObservableCollection<CorrectionTypeModel>(); NotifyPropertyChanged(); } }

        public CorrectionTypeModel this[int index] => Children[index];

        public void Add(CorrectionTypeModel child)
        {
            Children.Add(child);
        }

        /// <summary>
        /// Removes every child, keeping the node itself.
        /// </summary>
        public void ClearThis()
        {
            Children.Clear();
        }

        /// <summary>
        /// This node or the first descendant with the id.
        /// </summary>
        public CorrectionTypeModel FindById(int id)
        {
            return Nodes().FirstOrDefault(x => x.SelfId == id);
        }

        /// <summary>
        /// The leaf (ability) with the id, in this subtree.
        /// </summary>
        public CorrectionTypeModel FindByAbility(int ability)
        {
            return Nodes().FirstOrDefault(x => x.SelfId == ability && x.Children.Count == 0);
        }

        /// <summary>
        /// Adds the ids of the abilities (leaves with a positive id) below this node; with
        /// onlySelected, of the checked ones only.
        /// </summary>
        public void GetAbilities(List<string> abilities, bool onlySelected = true)
        {
            abilities.AddRange(Nodes().Where(x => x.Children.Count == 0 && x.SelfId > 0 && (!onlySelected || x.Selected == true)).Select(x => x.SelfId.ToString()));
        }

        /// <summary>
        /// Checks or unchecks the node with the id and everything below it.
        /// </summary>
        public void SetSelected(bool selected, int id)
        {
            FindById(id)?.Nodes().ToList().ForEach(x => x.Selected = selected);
        }

        /// <summary>
        /// Sets each parent from its children: all checked true, none false, otherwise null.
        /// </summary>
        public void SetTreeSelected()
        {
            if (Children.Count == 0)
            {
                return;
            }
            foreach (CorrectionTypeModel child in Children)
            {
                child.SetTreeSelected();
            }
            Selected = Children.All(x => x.Selected == true) ? true : Children.All(x => x.Selected == false) ? false : (bool?)null;
        }

        /// <summary>
        /// A copy of the node without its children: the panels rebuild their trees from such
        /// copies, adding only the children a document needs.
        /// </summary>
        public object Clone()
        {
            return new CorrectionTypeModel
            {
                SelfId = SelfId,
                ParentId = ParentId,
                Name = Name,
                NodeType = NodeType,
                Extend = Extend,
                ErrorMessages = new Dictionary<string, string>(ErrorMessages),
                Element = Element,
                Cell = new LatticeCell { X = Cell.X, Y = Cell.Y, XSpanSmall = Cell.XSpanSmall },
                selected = selected,
                isReadOnly = isReadOnly,
                children = new ObservableCollection<CorrectionTypeModel>(),
            };
        }

        private IEnumerable<CorrectionTypeModel> Nodes()
        {
            yield return this;
            foreach (CorrectionTypeModel node in Children.ToList().SelectMany(x => x.Nodes()))
            {
                yield return node;
            }
        }
    }
}

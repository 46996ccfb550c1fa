/*
 * Holds the state of a dialog for choosing correction types. On construction it copies the current
 * correction types and expectation from App. On confirm it checks the punctuation entry, writes
 * both values back to App, sends the defaults as JSON to Service.SetCorrectionTypesDefault in the
 * background and closes the host with DialogResult true; cancel closes it with false. The view
 * drives it through the CommandBase properties, whose actions the constructor binds to the private
 * handlers. A view load or a new ContainerWidth runs DoWindowLoaded, which gives the children of
 * the type at SelectedIndex fixed lattice cells in rows whose spans add up to at most twelve.
 */
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Commons.Structions;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Correct;

namespace TortaZa.ViewModels.Presentations.Page.Correct
{
    /// <summary>
    /// View model bound as the data context of the lattice layout; Host must be assigned before
    /// confirm or cancel, since both close the dialog through it.
    /// </summary>
    public class ChooseCorrectionTypesViewModel : NotifyBase, Quadalor_Common.Interfaces.Base.ILatticeLayoutDataContext
    {
        #region Property

        /// <summary>
        /// Window that owns the dialog; closing and the dialog result go through it.
        /// </summary>
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return host; }
            set { host = value; }
        }

        private ChooseCorrectionTypesView control;
        public ChooseCorrectionTypesView Control
        {
            get { return control; }
            set { control = value; }
        }

        private int selectedIndex = 0;
        /// <summary>
        /// Index into CorrectionType of the category whose children are laid out by DoWindowLoaded
        /// and sortBaseLine.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Only a real change notifies and resets Offset, so setting the same index again
                // keeps the current offset.
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    NotifyPropertyChanged("SelectedIndex");
                    // The new LatticeCell is assigned without a change notification, because the
                    // Offset setter raises none.
                    Offset = new LatticeCell();
                }
            }
        }

        /// <summary>
        /// Working copy of App.CorrectionType; it is written back to App only on confirm.
        /// </summary>
        private CorrectionTypeModel correctionType;
        public CorrectionTypeModel CorrectionType
        {
            get { return correctionType; }
            set 
            {
                correctionType = value;
                NotifyPropertyChanged("CorrectionType");                
            }
        }

        private LatticeCell offset = new LatticeCell();
        public LatticeCell Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        private int selectedTypeCount;
        /// <summary>
        /// Count of checked types, kept in step with DoMistakeTypeSwitchCommand.
        /// </summary>
        public int SelectedTypeCount
        {
            get { return selectedTypeCount; }
            set
            {
                selectedTypeCount = value;
                // Sets the display text: with AllTypeCount 5, a value of 3 gives "3个" and a value
                // of 5 gives "全部". As Initlize leaves AllTypeCount at 0, a count of 0 also shows
                // "全部".
                SelectTypeCount = value == AllTypeCount ? "全部" : value + "个";
            }
        }

        private int allTypeCount;
        public int AllTypeCount
        {
            get { return allTypeCount; }
            set { allTypeCount = value; }
        }

        private double containerWidth = -1.0;
        /// <summary>
        /// Width reported by the view; every assignment reruns DoWindowLoaded, so the lattice cells
        /// are reassigned after each resize.
        /// </summary>
        public double ContainerWidth
        {
            get { return containerWidth; }
            set { containerWidth = value; DoWindowLoaded(); }
        }

        private string selectTypeCount;
        public string SelectTypeCount
        {
            get { return selectTypeCount; }
            set
            {
                // Notifies only on a real text change, so setting the same count twice raises no
                // second event.
                if (value != selectTypeCount)
                {
                    selectTypeCount = value;
                    NotifyPropertyChanged("SelectTypeCount");
                }
            }
        }

        /// <summary>
        /// Starts at HighAccuracyOrFullItem.Expectation, but Initlize overwrites it at once with
        /// App.Expectation.
        /// </summary>
        private HighAccuracyOrFullItem expectation = HighAccuracyOrFullItem.Expectation;

        public HighAccuracyOrFullItem Expectation
        {
            get { return expectation; }
            set 
            { 
                expectation = value;
                NotifyPropertyChanged("Expectation");
            }
        }


        private CommandBase confirmMistakeTypeSelectionCommand = new CommandBase();
        public CommandBase ConfirmMistakeTypeSelectionCommand
        {
            get { return confirmMistakeTypeSelectionCommand; }
            set
            {
                confirmMistakeTypeSelectionCommand = value;
            }
        }

        private CommandBase cancelMistakeTypeSelectionCommand = new CommandBase();
        public CommandBase CancelMistakeTypeSelectionCommand
        {
            get { return cancelMistakeTypeSelectionCommand; }
            set
            {
                cancelMistakeTypeSelectionCommand = value;
            }
        }

        private CommandBase<MistakeTypeModel> mistakeTypeSwitchCommand = new CommandBase<MistakeTypeModel>();

        public CommandBase<MouseWheelEventArgs> ScrollableItemScrollingCommamd
        {
            get { return scrollableItemScrollingCommamd; }
            set { scrollableItemScrollingCommamd = value; }
        }

        private CommandBase<MouseWheelEventArgs> scrollableItemScrollingCommamd = new CommandBase<MouseWheelEventArgs>();

        public CommandBase<MistakeTypeModel> MistakeTypeSwitchCommand
        {
            get { return mistakeTypeSwitchCommand; }
            set { mistakeTypeSwitchCommand = value; }
        }

        private CommandBase windowLoadedCommand = new CommandBase();
        public CommandBase WindowLoadedCommand
        {
            get { return windowLoadedCommand; }
            set { windowLoadedCommand = value; }
        }

        private CommandBase<CorrectionTypeModel> selectionChangedCommand = new CommandBase<CorrectionTypeModel>();
        public CommandBase<CorrectionTypeModel> SelectionChangedCommand
        {
            get { return selectionChangedCommand; }
            set { selectionChangedCommand = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Each command must get its action before the view can invoke it, so the wiring comes
        /// first and the state is loaded last.
        /// </summary>
        public ChooseCorrectionTypesViewModel()
        {
            ConfirmMistakeTypeSelectionCommand.CommandAction = AddSelectedMistakeTypeAndCloseWindow;
            CancelMistakeTypeSelectionCommand.CommandAction = CancelSelectedMistakeTypeAndCloseWindow;
            ScrollableItemScrollingCommamd.CommandAction = DoScrollableItemScrolling;
            WindowLoadedCommand.CommandAction = DoWindowLoaded;
            SelectionChangedCommand.CommandAction = DoSelectionChanged;

            Initlize();
        }
        #endregion

        #region Method

        /// <summary>
        /// Loads the working state from App; App itself is not changed until the user confirms.
        /// </summary>
        private void Initlize()
        {
            var docAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            
            // Starts the lattice offset from a fresh cell.
            Offset = new LatticeCell();

            // 获取差错类型
            CorrectionType = App.CorrectionType;

            // 获取选择的差错类型
            Expectation = App.Expectation;

            AllTypeCount = 0;
        }

        /// <summary>
        /// Gives fixed lattice cells to the children of the selected type, with X as column, Y as
        /// row and XSpanSmall as width. Nothing changes unless every child has a non-null Element,
        /// the update branch is Enterprise and the type's SelfId is 1 or 3; in all other cases the
        /// children keep their current cells.
        /// </summary>
        private void DoWindowLoaded()
        {
            SettingRoot setting = App.Setting;

            // Counts children that have no Element; any such child skips the whole layout.
            int subcategoryCount = CorrectionType[selectedIndex].Children.ToList().Count(x => x.Element == null);

            if (subcategoryCount == 0)
            {
                // The layout applies only when the configured update branch resolves to
                // UpgradeBranches.Enterprise.
                if (setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.Enterprise)
                {
                    switch (CorrectionType[selectedIndex].SelfId)
                    {
                        case 1:
                            // 领航消息，决定格式
                            foreach (var (m, i) in CorrectionType[selectedIndex].Children.WithIndex())
                            {
                                // Three cells per row with spans 3, 4 and 5 from columns 0, 3 and
                                // 7, so each row fills twelve columns. Row 0 instead has four
                                // cells of spans 3, 4, 1 and 4 at columns 0, 3, 7 and 8, and row 2
                                // ends with span 3 instead of 5. Only indexes 0 to 18 are placed,
                                // on rows 0 to 5; any later child keeps its old cell.
                                switch (i)
                                {
                                    // 遵循三四五
                                    case 0:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 3;
                                        break;
                                    case 1:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 4;
                                        break;
                                    case 2:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 1;

                                        break;
                                    case 3:
                                        m.Cell.X = 8;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 4:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 5:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 6:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 5;

                                        break;

                                    case 7:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 2;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 8:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 2;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 9:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 2;
                                        m.Cell.XSpanSmall = 3;

                                        break;

                                    case 10:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 3;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 11:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 3;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 12:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 3;
                                        m.Cell.XSpanSmall = 5;

                                        break;

                                    case 13:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 4;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 14:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 4;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 15:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 4;
                                        m.Cell.XSpanSmall = 5;

                                        break;

                                    case 16:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 5;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 17:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 5;
                                        m.Cell.XSpanSmall = 4;

                                        break;
                                    case 18:
                                        m.Cell.X = 7;
                                        m.Cell.Y = 5;
                                        m.Cell.XSpanSmall = 5;

                                        break;

                                    default:
                                        break;
                                }
                            }

                            break;
                        case 3:
                            // 严谨文风，决定格式
                            foreach (var (m, i) in CorrectionType[selectedIndex].Children.WithIndex())
                            {
                                // Four cells of span 3 at columns 0, 3, 6 and 9 per row. Indexes 0
                                // to 7 fill rows 0 and 1, index 8 sits alone at the start of row
                                // 2, and later children keep their old cells.
                                switch (i)
                                {
                                    case 0:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 3;
                                        break;
                                    case 1:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 3;
                                        break;
                                    case 2:
                                        m.Cell.X = 6;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 3:
                                        m.Cell.X = 9;
                                        m.Cell.Y = 0;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 4:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 5:
                                        m.Cell.X = 3;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 6:
                                        m.Cell.X = 6;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 3;

                                        break;

                                    case 7:
                                        m.Cell.X = 9;
                                        m.Cell.Y = 1;
                                        m.Cell.XSpanSmall = 3;

                                        break;
                                    case 8:
                                        m.Cell.X = 0;
                                        m.Cell.Y = 2;
                                        m.Cell.XSpanSmall = 3;

                                        break;

                                    default:
                                        break;
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many lattice units the element's desired width covers, rounded up, and gives
        /// the same count without the left and right margins in withoutMargin. Example: width 130,
        /// margins 5 and 5, unit 20 gives 7, and withoutMargin is 6 (120 / 20).
        /// </summary>
        private int getSpan(FrameworkElement element, double singleLattice, out int withoutMargin)
        {
            // DesiredSize is only meaningful after the element has been measured, so call this
            // after layout.
            withoutMargin = (int)Math.Ceiling((element.DesiredSize.Width - element.Margin.Left - element.Margin.Right) / singleLattice);

            return (int)Math.Ceiling(element.DesiredSize.Width / singleLattice);
        }

        /// <summary>
        /// Places children from a list of row templates. In each dictionary the key is an index
        /// into the selected type's Children and the value is that child's span. The last template
        /// is first replaced by the fixed row {18:1, 19:2, 20:9}, whose spans sum to 12.
        /// </summary>
        private void sortBaseLine(List<Dictionary<int, int>> baseLines, int LatticeCount)
        {
            Dictionary<int, int> result = null;
            baseLines[baseLines.Count - 1] = new Dictionary<int, int>();
            baseLines[baseLines.Count - 1].Add(18, 1);
            baseLines[baseLines.Count - 1].Add(19, 2);
            baseLines[baseLines.Count - 1].Add(20, 9);

            while (LatticeCount > 0)
            {
                // Keeps the templates whose spans add up to exactly LatticeCount.
                var matchingLines = baseLines.FindAll(x => x.Sum(y => y.Value) == LatticeCount);

                if (matchingLines != null)
                {
                    // Sorts fewer entries first and, on equal counts, the smaller largest span
                    // first; only the sign of the returned value matters to List.Sort.
                    matchingLines.Sort((x, y) =>
                    {
                        if (x.Count > y.Count)
                            return 2;
                        else if (x.Count == y.Count)
                        {
                            if (x.Values.Max() > y.Values.Max())
                            {
                                return 1;
                            }
                            else if (x.Values.Max() == y.Values.Max())
                            {
                                return 0;
                            }
                            return -1;
                        }

                        return -2;
                    });

                    // The first template in that order becomes the pattern for every row.
                    result = matchingLines.First();
                    break;
                }
                LatticeCount--;
            }

            List<KeyValuePair<int, int>> resultSort = new List<KeyValuePair<int, int>>(result);

            // Orders the chosen pattern's entries by ascending span.
            resultSort.Sort((x, y) =>
            {
                if (x.Value > y.Value)
                    return 1;
                else if (x.Value == y.Value)
                    return 0;
                return -1;
            });

            // Row i of the lattice is taken from template i; each child named by a key gets Y = i,
            // X = baseCell and its span as XSpanSmall.
            for (int i = 0; i < baseLines.Count; i++)
            {
                var baseLine = baseLines[i];

                int baseCell = 0;
                for (int j = 0; j < resultSort.Count; j++)
                {
                    int attributeSpan = resultSort[j].Value;

                    while (attributeSpan > 0)
                    {
                        // The entry found has the same span as resultSort[j], so subtracting it
                        // ends the while loop after one pass.
                        var KeyValuePair = baseLine.First(x => x.Value == resultSort[j].Value);
                        var cell = CorrectionType[SelectedIndex].Children[KeyValuePair.Key];

                        cell.Cell.Y = i;
                        cell.Cell.X = baseCell;
                        cell.Cell.XSpanSmall = KeyValuePair.Value;

                        attributeSpan -= KeyValuePair.Value;
                    }
                }
            }
        }

        private void DoSelectionChanged(CorrectionTypeModel correctionType)
        {
        }

        /// <summary>
        /// Forwards a mouse wheel event from an inner control to its logical parent, so wheel turns
        /// over the item still reach the enclosing scroll area.
        /// </summary>
        private void DoScrollableItemScrolling(MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the original handled stops it bubbling on, so the parent gets only the
                // copy raised below and sees one event per turn.
                e.Handled = true;

                // A new MouseWheelEventArgs is built because a routed event argument is bound to
                // its route; the copy keeps the device, timestamp and delta.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                UIElement superview = ((System.Windows.Controls.Control)e.Source).Parent as UIElement;
                superview.RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Confirm path: copies the working state to App, blocks on a punctuation error, stores the
        /// defaults in the background and closes the dialog with true.
        /// </summary>
        private void AddSelectedMistakeTypeAndCloseWindow()
        {
            // App is updated before the punctuation check, so App holds the new selection even
            // when the error box below keeps the dialog open.
            App.Expectation = Expectation;

            App.CorrectionType = CorrectionType;

            // Looks up the entry whose ability is Punctuation; it may be null when the current
            // types contain none.
            var accuracyModel = CorrectionType.FindByAbility((int)MistakeTypeAbilities.Punctuation);
            var docAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            var ability = DocumentAssembly.GetAbility(CorrectionType);

            Defaulted defaulted = null;

            if (accuracyModel != null)
            {
                // Only a selected punctuation entry with messages blocks; a null Selected counts
                // as not selected.
                if (accuracyModel.ErrorMessages.Count > 0 && (accuracyModel.Selected ?? false))
                {
                    // Shows the first error message's value in a 360 by 210 fail box, then returns
                    // without closing, so the user can change the choice.
                    QuadalorMessageBox.Fail(accuracyModel.ErrorMessages.FirstOrDefault().Value, true, "提示", 360, 210);

                    return;
                }

                // With a punctuation entry, its Extend value goes into duplicate_content_number
                // next to the ability; otherwise only the ability is sent.
                defaulted = new Defaulted() { duplicate_content_number = accuracyModel.Extend, ability = ability };
            }
            else 
            {
                defaulted = new Defaulted() { ability = ability };
            }

            // The serialized defaults are sent on a thread pool task; the dialog closes without
            // waiting for the call to finish.
            Task.Run(() => Service.SetCorrectionTypesDefault (JsonConvert.SerializeObject(defaulted)));


            closeMistakeSelectionForm(true);
        }

        private void CancelSelectedMistakeTypeAndCloseWindow()
        {
            closeMistakeSelectionForm(false);
        }

        /// <summary>
        /// Hands the user's choice to the host through DialogResult; in WPF, setting DialogResult
        /// on a window opened with ShowDialog closes it.
        /// </summary>
        private void closeMistakeSelectionForm(bool isConfirm)
        {
            Host.DialogResult = isConfirm;
        }

        /// <summary>
        /// Keeps SelectedTypeCount in step with a toggled type: checked adds one, and both
        /// unchecked and a null IsChecked subtract one, which also refreshes the count text.
        /// </summary>
        private void DoMistakeTypeSwitchCommand(MistakeTypeModel model)
        {
            if (model.IsChecked ?? false)
            {
                SelectedTypeCount++;
            }
            else 
            {
                SelectedTypeCount--;
            }
        }

        /// <summary>
        /// Closes the host with a true result, then calls Close explicitly.
        /// </summary>
        private void CloseMistakeSelectionForm()
        {
            Host.DialogResult = true;

            Host.Close();
        }

        #endregion
    }
}

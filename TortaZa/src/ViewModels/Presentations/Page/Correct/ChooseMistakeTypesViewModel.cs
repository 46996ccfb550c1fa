/*
 * Backs the dialog where the user picks which mistake types a proofread checks. Each entry in
 * MistakeTypes is a parent with a list of child types. The selected count and its label count
 * children only, and each parent's box is derived from its children as checked, mixed (null) or
 * unchecked. Construction loads the types and the expectation from App and computes the starting
 * state. Toggling a child, the select-all box or confirming keeps count, label and parents in
 * step. Confirming sends the chosen defaults to the service, writes the choice back to App and
 * ends the dialog with true; cancelling ends it with false.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Correct;
using TortaZa.Model.HostApplications;
using Quadalor_Common.Core;
using Serilog;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace TortaZa.ViewModels.Presentations.Page.Correct
{
    public class ChooseMistakeTypesViewModel : NotifyBase
    {
        #region Property

        private BaseWindow host;
        public BaseWindow Host
        {
            get { return host; }
            set { host = value; }
        }

        private ChooseMistakeTypesView control;
        public ChooseMistakeTypesView Control
        {
            get { return control; }
            set { control = value; }
        }

        private List<MistakeTypeModel> mistakeTypes = new List<MistakeTypeModel>();

        public List<MistakeTypeModel> MistakeTypes
        {
            get { return mistakeTypes; }
            set
            {
                if (value != mistakeTypes)
                {
                    mistakeTypes = value;
                    NotifyPropertyChanged("MistakeTypes");
                }
            }
        }

        private int selectedTypeCount;
        /// <summary>
        /// Setting the count also rewrites the label: with 12 child types in all, 5 gives "5个" and
        /// 12 gives "全部". AllTypeCount must already hold the total, or the label is compared
        /// against a stale value.
        /// </summary>
        public int SelectedTypeCount
        {
            get { return selectedTypeCount; }
            set
            {
                selectedTypeCount = value;
                SelectTypeCount = value == AllTypeCount ? "全部" : value + "个";
            }
        }

        private int allTypeCount;
        public int AllTypeCount
        {
            get { return allTypeCount; }
            set { allTypeCount = value; }
        }

        /// <summary>
        /// Starts at Expectation, is replaced by App.Expectation on load, and is written back to
        /// App only on confirm.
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


        private string selectTypeCount;
        public string SelectTypeCount
        {
            get { return selectTypeCount; }
            set
            {
                if (value != selectTypeCount)
                {
                    selectTypeCount = value;
                    NotifyPropertyChanged("SelectTypeCount");
                }
            }
        }

        private bool isSelecAll = false;
        /// <summary>
        /// Only a real change runs SelectAllOrNone, which checks or unchecks every type at once and
        /// sets the count to the total or to zero.
        /// </summary>
        public bool IsSelecAll
        {
            get { return isSelecAll; }
            set
            {
                if (value != isSelecAll)
                {
                    isSelecAll = value;
                    SelectAllOrNone();
                    NotifyPropertyChanged("IsSelecAll");
                }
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

        public CommandBase<System.Windows.Input.MouseWheelEventArgs> ScrollableItemScrollingCommamd
        {
            get { return scrollableItemScrollingCommamd; }
            set { scrollableItemScrollingCommamd = value; }
        }

        private CommandBase<MouseWheelEventArgs> scrollableItemScrollingCommamd = new CommandBase<System.Windows.Input.MouseWheelEventArgs>();

        public CommandBase<MistakeTypeModel> MistakeTypeSwitchCommand
        {
            get { return mistakeTypeSwitchCommand; }
            set { mistakeTypeSwitchCommand = value; }
        }

        #endregion

        #region Constructor

        public ChooseMistakeTypesViewModel()
        {
            ConfirmMistakeTypeSelectionCommand.CommandAction = AddSelectedMistakeTypeAndCloseWindow;
            CancelMistakeTypeSelectionCommand.CommandAction = CancelSelectedMistakeTypeAndCloseWindow;
            ScrollableItemScrollingCommamd.CommandAction = DoScrollableItemScrolling;

            // Loading runs in the constructor, so the types, total and counts exist before any
            // binding reads them.
            Initlize();
        }
        #endregion

        #region Method

        private void Initlize()
        {
            DocumentAssembly docAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();

            App.LoadMistakeType(false);

            MistakeTypes = App.SelectedMistakeTypes;

            Expectation = App.Expectation;

            // The total counts child types only: two parents with 4 and 8 children give 12. It is
            // reset to 0 first, so a repeat load does not add to an old total.
            AllTypeCount = 0;
            MistakeTypes.ForEach(x =>
            {
                AllTypeCount += x.list.ToList().Count;
            });

            // Runs after the total is known, because it compares the selected count with
            // AllTypeCount.
            SetMistakeTypeStatus();

            MistakeTypeSwitchCommand.CommandAction = DoMistakeTypeSwitchCommand;
        }

        private void DoScrollableItemScrolling(MouseWheelEventArgs e)
        {
            System.Console.WriteLine(111);

            // The copy keeps the device, timestamp, delta and source, and is raised as
            // MouseWheelEvent on the ScrollViewer two levels above the ListBox, so wheel turns
            // over a list scroll the outer view. The ListBox must sit in a FrameworkElement whose
            // parent is that ScrollViewer.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = e.Source;

            var listBox = e.Source as System.Windows.Controls.ListBox;

            if (listBox != null)
            {
                var listBoxParent = listBox.Parent as System.Windows.FrameworkElement;

                var scrollViewer = listBoxParent.Parent as System.Windows.Controls.ScrollViewer;

                scrollViewer.RaiseEvent(eventArg);
            }

            var scrollViewers = Control.MistakeTabControl.FindChildren<System.Windows.Controls.ScrollViewer>();
        }

        private void AddSelectedMistakeTypeAndCloseWindow()
        {
            // Recomputes the counts and parent states from the children before the choice is
            // saved.
            SetMistakeTypeStatus();

            DocumentAssembly docAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();

            // duplicate_content_number is taken from the punctuation entry alone and sent
            // alongside the abilities built from all the types.
            var accuracyModel = MistakeTypes.Find(x => x.main_id == (int)MistakeTypeAbilities.Punctuation);
            var ability = accuracyModel.duplicate_content_number;

            var abilitys = DocumentAssembly.GetAbility(MistakeTypes);

            var defaulted = new Defaulted() { ability = abilitys, duplicate_content_number = ability };

            // The save runs on a pool thread and is not awaited, so the dialog closes without
            // waiting for the service.
            Task.Run(() => Service.SetCorrectionTypesDefault(JsonConvert.SerializeObject(defaulted)));

            App.Expectation = Expectation;

            App.SelectedMistakeTypes = MistakeTypes;

            closeMistakeSelectionForm(true);
        }

        private void CancelSelectedMistakeTypeAndCloseWindow()
        {
            closeMistakeSelectionForm(false);
        }

        private void closeMistakeSelectionForm(bool isConfirm)
        {
            // Confirm passes true and cancel passes false; the value goes to the host window's
            // DialogResult.
            Host.DialogResult = isConfirm;
        }

        private void DoMistakeTypeSwitchCommand(MistakeTypeModel model)
        {
            // Adjusts by one per toggle and reads the state after the toggle; a null IsChecked
            // counts as unchecked and decrements.
            if (model.IsChecked ?? false)
            {
                SelectedTypeCount++;
            }
            else
            {
                SelectedTypeCount--;
            }
        }

        private void SelectAllOrNone()
        {
            // Sets the count directly instead of recounting: all selected gives AllTypeCount, none
            // gives 0.
            MistakeTypes.ForEach(x => x.SetIsChecked(isSelecAll));

            if (isSelecAll)
            {
                SelectedTypeCount = AllTypeCount;
            }
            else
            {
                SelectedTypeCount = 0;
            }
        }

        private void SetMistakeTypeStatus()
        {
            int seletedTypeCountTemp = 0;

            foreach (var parentModel in MistakeTypes)
            {
                int subChildSelectedCount = 0;

                foreach (var item in parentModel.list)
                {
                    if (item.IsChecked ?? false)
                    {
                        seletedTypeCountTemp++;
                        subChildSelectedCount++;
                    }
                }

                // For example, a parent with 3 children of which 2 are checked becomes null, the
                // mixed state. A parent with no children matches 0 == 0 and becomes checked.
                if (subChildSelectedCount == parentModel.list.Count)
                {
                    parentModel.IsChecked = true;
                }
                else if (subChildSelectedCount > 0 && subChildSelectedCount < parentModel.list.Count)
                {
                    parentModel.IsChecked = null;
                }
                else if (subChildSelectedCount == 0)
                {
                    parentModel.IsChecked = false;
                }
                else
                {
                    parentModel.IsChecked = false;
                }
            }

            SelectedTypeCount = seletedTypeCountTemp;
            var selectAll = SelectedTypeCount == AllTypeCount;
            SelectTypeCount = selectAll ? "全部" : SelectedTypeCount + "个";

            // The field is written instead of the property, so SelectAllOrNone does not run and
            // the children keep their own states. The change notice is therefore raised by hand.
            isSelecAll = selectAll;
            NotifyPropertyChanged("IsSelecAll");
        }

        private void CloseMistakeSelectionForm()
        {
            Host.DialogResult = true;

            Host.Close();
        }


        #endregion
    }
}

/*
 * Lists correction mistakes in a proof-task sub-panel, marks them in the active Word document and
 * lets the user step through them. The constructor builds its view by reflection from Name, binds
 * itself as DataContext and wires the three commands. Initialize copies the incoming mistakes into
 * MistakeList, renders them and refreshes status, title and message. The navigation methods first
 * call CheckSelectIndex to clamp SelectIndex, and assigning SelectIndex selects the matching
 * mistake. DoSwitch sends the on/off state to the service on a worker thread and saves it to
 * settings only on success.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Base;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Forms.TaskPanels;
namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask
{
    /// <summary>
    /// 重要提及
    /// </summary>
    public class SpeechesViewModel : ProofTaskSubOption
    {
        private ProofTaskPanelView host;
        public ProofTaskPanelView Host { get => host; set => host = value; }

        public override ObservableCollection<ProofTaskSubOption> ViewModelHoster { get => base.ViewModelHoster; set => base.ViewModelHoster = value; }

        string oemName = "";
        public string OemName { get => oemName; set { oemName = value; NotifyPropertyChanged("OemName"); } }

        private bool speechEnabled;
        public bool SpeechEnabled
        {
            get => speechEnabled;
            set
            {
                // Notification is raised only on a real change, so Initialize re-reading the same
                // saved value causes no bound refresh.
                if (speechEnabled != value)
                {
                    speechEnabled = value;
                    NotifyPropertyChanged("SpeechEnabled");
                }
            }
        }
        private bool isShowProcessing = false;
        public override bool IsChecked
        {
            get => base.IsChecked;
            set
            {
                // The base setter is reached only when the value differs.
                if (value != base.IsChecked)
                {
                    base.IsChecked = value;
                }
            }
        }
        public override int SelectIndex 
        {
            get
            {
                return base.SelectIndex;
            }
            set
            {
                // The value is stored even when out of range; with 3 mistakes, 3 or -1 is kept but
                // selects nothing. Selection is also skipped while isModifingAllMistake is set.
                base.SelectIndex = value;
                if (MistakeList?.Count > 0 && base.SelectIndex >= 0 && base.SelectIndex < this.MistakeList.Count && !isModifingAllMistake)
                {
                    CorrectionMistake mistake = this.MistakeList[base.SelectIndex];
                    mistake.SelectMistake(null, SelectMistakeSource.other);
                }
            }
        }
        public override ObservableCollection<CorrectionMistake> MistakeList { get => base.MistakeList; set => base.MistakeList = value; }
        CommandBase switcherSwitchCommand = new CommandBase();
        public CommandBase SwitcherSwitchCommand { get => switcherSwitchCommand; set => switcherSwitchCommand = value; }
        CommandBase<ListBox> mistakeListSelectionChangedCommand = new CommandBase<ListBox>();
        public CommandBase<ListBox> MistakeListSelectionChangedCommand { get => mistakeListSelectionChangedCommand; set => mistakeListSelectionChangedCommand = value; }

        CommandBase<string> jumpHyperLinkCommand = new CommandBase<string>();
        public CommandBase<string> JumpHyperLinkCommand { get => jumpHyperLinkCommand; set => jumpHyperLinkCommand = value; }

        protected void SetControl()
        {
            // Name must resolve through Type.GetType to a FrameworkElement type with a
            // parameterless constructor; an unresolved name gives a null type and the next line
            // throws.
            Type type = Type.GetType(Name);
            object instance = type.Assembly.CreateInstance(type.FullName);
            FrameworkElement control = (FrameworkElement)instance;
            Control = control;
        }

        public SpeechesViewModel()
        {
            // Order matters: Name must be set before SetControl builds Control, and Control must
            // exist before its DataContext is assigned.
            Name = GetViewFullName(GetType());
            SetControl();
            Title = "重要提及";
            Control.DataContext = this;
            MistakeListSelectionChangedCommand.CommandAction = DoMistakeListSelectionChanged;
            switcherSwitchCommand.CommandAction = DoSwitch;
            JumpHyperLinkCommand.CommandAction = DoJumpHyperLink;
        }

        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.ALL, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);
            Log.Information("StandardCheckViewModel Initialize Start");
            // The switch is on only when the stored feature value reads as ON; any other value
            // leaves it off.
            SpeechEnabled = App.Setting.Systemd.Feature.ImportantNoteSwitcher.GetValues<QuadalorStandardSwitcher>() == QuadalorStandardSwitcher.ON;
            isShowProcessing = false;
            // The list is copied into a new collection, so later removals here do not change the
            // caller's list.
            MistakeList = mistakes == null ? new ObservableCollection<CorrectionMistake>() : new ObservableCollection<CorrectionMistake>(mistakes);
            // For 4 mistakes the title gets " (4)" appended; the status refresh below can still
            // replace it.
            Title = mistakes == null ? "重要提及" : "重要提及" + string.Format(" ({0})", mistakes.Count);
            if (mistakes != null && mistakes.Count > 0)
            {
                RenderMistakes(mistakes);
            }
            setTaskPanelStatusAndMessage();
            Log.Information("StandardCheckViewModel Initialize end");
        }
        void DoSwitch()
        {
            // The state is read on the calling thread before the worker starts, so the
            // continuation can restore its opposite.
            QuadalorStandardSwitcher switcherState = this.SpeechEnabled ? QuadalorStandardSwitcher.ON : QuadalorStandardSwitcher.OFF;
            Task.Run(() =>
            {
                Task<bool> doSwitch = Service.SetImportantNoteSwitch(switcherState);
                // Result blocks the worker until the service answers. A false answer leaves both
                // the setting and SpeechEnabled as they are; only a thrown exception reaches the
                // continuation.
                if (doSwitch.Result)
                {
                    setTaskPanelStatusAndMessage();
                    // The in-memory setting is updated first so that SettingHelper.Save writes the
                    // new value.
                    App.Setting.Systemd.Feature.ImportantNoteSwitcher.Values = switcherState.ToString();
                    SettingHelper.Save();
                }
            }).ContinueWith(t =>
            {
                // A call that throws is logged and the switch goes back to the saved state.
                Log.Error(t.Exception, t.Exception.GetBaseException().Message);
                // Trying ON and failing sets the switch to false; trying OFF and failing sets it
                // to true.
                SpeechEnabled = switcherState != QuadalorStandardSwitcher.ON;
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
        private void DoMistakeListSelectionChanged(ListBox listBox)
        {
            // Keeps the newly selected mistake visible when the selection changes from code rather
            // than a click.
            listBox.ScrollIntoView(listBox.SelectedItem);
        }

        private void DoJumpHyperLink(string url)
        {
            Web.OpenInBrowser(url);
        }

        public override void ClearMistakes()
        {
            // Each mistake is unmarked and its revision accepted inside its own try, so one
            // failure is logged and the loop goes on.
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            Log.Information("清除所有错误，共计{0}", MistakeList.Count);
            foreach (CorrectionMistake m in MistakeList)
            {
                try
                {
                    m.UnmarkMistake(assembly.Host);
                    this.AcceptRevision(m.GetFirstRange(), assembly);
                }
                catch (Exception e)
                {
                    Log.Error(e, e.Message);
                }
            }
            // The status and message set after clearing are replaced by the refresh: with the
            // switch on and no mistakes it ends at EXAMINATION_SUCCESS, with it off at DISABLE.
            MistakeList.Clear();
            this.Status = TaskPanelStatusEum.CHECK_END;
            this.Message = "已清除全部标记";
            setTaskPanelStatusAndMessage();
        }
        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            bool isActiveIncorrect = false;
            // The same one-element style id array is passed unchanged to every mark call.
            string[] styleId = { "28" };
            foreach (CorrectionMistake mistake in mistakes)
            {
                // Premium mistakes are neither marked nor revision-accepted, but they still get
                // SetIsShow below.
                if (!mistake.IsPremium)
                {
                    mistake.DispatchMarkMistake(
                        MistakeCategoryTypes.GENERAL_STYLE,
                        styleId,
                        isActiveIncorrect,
                        assembly.Host
                        );
                    this.AcceptRevision(mistake.GetFirstRange(), assembly);
                }
                // isActiveIncorrect is never changed, so every mistake, premium or not, receives
                // SetIsShow(false) and inactive marking.
                mistake.SetIsShow(isActiveIncorrect);
            }
            this.setTaskPanelStatusAndMessage();
        }

        protected override void setTaskPanelStatusAndMessage()
        {
            if (SpeechEnabled)
            {
                // The count uses only shown mistakes, but the title below uses the full list: 5
                // mistakes with 2 shown give " (5)".
                if (MistakeList.ToList().Where(x => x.IsShow).Count() == 0)
                {
                    this.Message = "暂无错误";
                    this.Status = TaskPanelStatusEum.EXAMINATION_SUCCESS;
                    this.Title = "重要提及";
                }
                else if (MistakeList.ToList().Where(x => x.IsShow).Count() > 0)
                {
                    this.Status = TaskPanelStatusEum.STAND_BY;
                    this.Title = "重要提及" + string.Format(" ({0})", MistakeList.Count);
                }
                else
                {
                    this.Status = TaskPanelStatusEum.CHECK_END;
                }
            }
            else
            {
                // With the switch off the panel is DISABLE whatever the list holds.
                Message = "已关闭重要提及";
                this.Status = TaskPanelStatusEum.DISABLE;
                this.Title = "重要提及";
            }
        }

        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            // The base results are overwritten, and both lists are copies of MistakeList, so an
            // index in one is the same index in the other.
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            shownMistakes = MistakeList.ToList();
            totalMistake = MistakeList.ToList();
            checkedMistake = shownMistakes.Find(x => x.IsChecked);
            if (shownMistakes.Count == 0)
            {
                return;
            }
            // Clamping goes through the SelectIndex setter, which also selects that mistake: -1
            // becomes 0, and 7 with 4 mistakes becomes 3.
            if (SelectIndex < 0)
            {
                SelectIndex = totalMistake.IndexOf(shownMistakes.First());
            }
            if (SelectIndex >= totalMistake.Count)
            {
                SelectIndex = totalMistake.IndexOf(shownMistakes.Last());
            }
            return;
        }

        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.other)
        {
            this.CheckSelectIndex(out var tolMistake, out var shownMistakes, out var checkedMistake);
            // A checked mistake with several sub-mistakes is stepped through first, until its last
            // sub-mistake is reached.
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex + 1 < checkedMistake.MistakeList.Count)
            {
                checkedMistake.NextMistake();
                return;
            }
            List<int> nextIndex = new List<int>();
            List<int> prevIndex = new List<int>();
            // Indices above and below the current one are collected. Below is skipped for
            // SelectChanged, so at the end of the list that source stays put. With 4 items at
            // index 3 and another source, the selection moves to 2.
            foreach (var mis in shownMistakes)
            {
                int misindex = tolMistake.IndexOf(mis);
                if (misindex > this.SelectIndex)
                {
                    nextIndex.Add(misindex);
                }
                if (source != SelectMistakeSource.SelectChanged)
                {
                    if (misindex < this.SelectIndex)
                    {
                        prevIndex.Add(misindex);
                    }
                }
            }
            if (nextIndex.Count > 0)
            {
                SelectIndex = nextIndex.Min();
                return;
            }
            else if (prevIndex.Count > 0)
            {
                SelectIndex = prevIndex.Max();
                return;
            }
        }

        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.other)
        {
            this.CheckSelectIndex(out var tolMistake, out var shownMistakes, out var checkedMistake);
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex > 0)
            {
                checkedMistake.PrevMistake();
                return;
            }
            // With no checked mistake IndexOf gives -1, so index is -2 and nothing moves; a
            // checked first item likewise stays.
            int index = shownMistakes.IndexOf(checkedMistake) - 1;
            if (index >= 0)
            {
                this.SelectIndex = this.MistakeList.IndexOf(shownMistakes[index]);
            }
        }

        public override bool SelectMistake(CorrectionMistake mistake, SelectMistakeSource source = SelectMistakeSource.other)
        {
            bool select = false;
            if (source == SelectMistakeSource.SelectChanged && mistake != null)
            {
                this.CheckSelectIndex(out var tolMistake, out var shownMistakes, out var checkedMistake);
                // The mistake's first range is read as a Word Range so its Start and End can be
                // matched against the shown mistakes.
                Microsoft.Office.Interop.Word.Range temprange = mistake.GetFirstRange() as Microsoft.Office.Interop.Word.Range;
                CorrectionMistake clickedMistake = shownMistakes.Where(x => x.InRange(temprange.Start, temprange.End) != null).FirstOrDefault();
                if (clickedMistake != null)
                {
                    int index = tolMistake.IndexOf(clickedMistake);
                    // Returns true only when the clicked mistake is at another index and is not
                    // already checked; otherwise the selection is left as is.
                    if (this.SelectIndex != index && clickedMistake.IsChecked == false)
                    {
                        SelectIndex = tolMistake.IndexOf(clickedMistake);
                        select = true;
                    }
                }
            }
            return select;
        }
    }
}

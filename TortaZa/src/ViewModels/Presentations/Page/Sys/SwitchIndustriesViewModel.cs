/*
 * View model for choosing the update branch. The constructor loads the list of branches and the
 * current branch from the settings. SwitchBranchCommand only changes Branch in memory, so nothing
 * is stored until ConfirmCommand runs. Confirming writes the branch back, saves the settings, sets
 * the host's dialog result, reloads mistake types, puts the ribbon buttons into the logged-in
 * state and starts an update check.
 */
using System;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Sys;

namespace TortaZa.ViewModels.Presentations.Page.Sys
{
    public class SwitchIndustriesViewModel : NotifyBase
    {
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        private SwitchIndustriesView control;
        public SwitchIndustriesView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        private CommandBase confirmCommand=new CommandBase();
        public CommandBase ConfirmCommand
        {
            get { return this.confirmCommand; }
            set { this.confirmCommand = value; }
        }

        private UpgradeBranches branch;
        public UpgradeBranches Branch
        {
            get => this.branch;
            // Every set raises a notification, even when the value is the same, so the bound
            // selection in the view always follows Branch.
            set { this.branch = value; this.NotifyPropertyChanged(); }
        }

        private CommandBase<UpgradeBranches> switchBranchCommand = new CommandBase<UpgradeBranches>();
        public CommandBase<UpgradeBranches> SwitchBranchCommand
        {
            get => this.switchBranchCommand;
            set => this.switchBranchCommand = value;
        }


        private BranchUpdateSetting[] branches;
        public BranchUpdateSetting[] Branches { get => this.branches; set => this.branches = value; }


        public SwitchIndustriesViewModel()
        {
            this.ConfirmCommand.CommandAction = new Action(DoConfirm);
            this.SwitchBranchCommand.CommandAction = new Action<UpgradeBranches>(DoSwitchBranch);
            this.Branches = App.Setting.Systemd.Publishment.Branches;
            // The current branch is parsed from the stored setting values as an UpgradeBranches
            // value.
            this.Branch = App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>();
        }

        private void DoSwitchBranch(UpgradeBranches branch)
        {
            this.Branch = branch;
        }

        private void DoConfirm()
        {
            // The branch is stored as the text from the enum's ToString, which is normally the
            // member name.
            App.Setting.Systemd.Publishment.UpdateBranch.Values = this.Branch.ToString();
            // Saving comes before the mistake-type reload and the update check, so those steps run
            // with the new branch already written to the settings file.
            SettingHelper.Save();
            this.Host.DialogResult = true;
            App.LoadMistakeType(true);
            Globals.Ribbons.Quadalor_Menu.SetButtonsLoginState(true);
            App.CheckUpdate();
        }
    }



}

namespace TortaZa
{
    partial class Quadalor_Menu : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabQuadalor = this.Factory.CreateRibbonTab();
            this.gpCloudCheck = this.Factory.CreateRibbonGroup();
            this.btnCorrect = this.Factory.CreateRibbonButton();
            this.btnPolish = this.Factory.CreateRibbonButton();
            this.btnChooseMistakeTypes = this.Factory.CreateRibbonButton();
            this.btnPrevMistake = this.Factory.CreateRibbonButton();
            this.btnNextMistake = this.Factory.CreateRibbonButton();
            this.gpScopeProofreading = this.Factory.CreateRibbonGroup();
            this.btnClearMark = this.Factory.CreateRibbonButton();
            this.btnShowProof = this.Factory.CreateRibbonButton();
            this.btnExportExcel = this.Factory.CreateRibbonButton();
            this.btnReport = this.Factory.CreateRibbonButton();
            this.btnSaveHistory = this.Factory.CreateRibbonButton();
            this.btnLoadHistory = this.Factory.CreateRibbonButton();
            this.buttonGetLog = this.Factory.CreateRibbonButton();
            this.buttonGetUpload = this.Factory.CreateRibbonButton();
            this.buttonGetFormula = this.Factory.CreateRibbonButton();
            this.groupPrisisionSetting = this.Factory.CreateRibbonGroup();
            this.btnCustomize = this.Factory.CreateRibbonButton();
            this.btnThemeColorSelector = this.Factory.CreateRibbonButton();
            this.gpHelp = this.Factory.CreateRibbonGroup();
            this.btnSetting = this.Factory.CreateRibbonButton();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.btnLogin = this.Factory.CreateRibbonButton();
            this.btnDvdActivation = this.Factory.CreateRibbonButton();
            this.btnUpgrade = this.Factory.CreateRibbonButton();
            this.btnCheckUpdate = this.Factory.CreateRibbonButton();
            this.btnManual = this.Factory.CreateRibbonButton();
            this.btnSwitchIndustry = this.Factory.CreateRibbonButton();
            this.checkBoxAllPriSetting = this.Factory.CreateRibbonCheckBox();
            this.checkBoxCheckPrisision = this.Factory.CreateRibbonCheckBox();
            this.tabQuadalor.SuspendLayout();
            this.gpCloudCheck.SuspendLayout();
            this.gpScopeProofreading.SuspendLayout();
            this.groupPrisisionSetting.SuspendLayout();
            this.gpHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabQuadalor
            // 
            this.tabQuadalor.Groups.Add(this.gpCloudCheck);
            this.tabQuadalor.Groups.Add(this.gpScopeProofreading);
            this.tabQuadalor.Groups.Add(this.groupPrisisionSetting);
            this.tabQuadalor.Groups.Add(this.gpHelp);
            this.tabQuadalor.Label = "校对-word";
            this.tabQuadalor.Name = "tabQuadalor";
            // 
            // gpCloudCheck
            // 
            this.gpCloudCheck.Items.Add(this.btnCorrect);
            this.gpCloudCheck.Items.Add(this.btnPolish);
            this.gpCloudCheck.Items.Add(this.btnChooseMistakeTypes);
            this.gpCloudCheck.Items.Add(this.btnPrevMistake);
            this.gpCloudCheck.Items.Add(this.btnNextMistake);
            this.gpCloudCheck.Label = "查错";
            this.gpCloudCheck.Name = "gpCloudCheck";
            // 
            // btnCorrect
            // 
            this.btnCorrect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCorrect.Label = "开始校对\r\n";
            this.btnCorrect.Name = "btnCorrect";
            this.btnCorrect.ShowImage = true;
            this.btnCorrect.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnPolish
            // 
            this.btnPolish.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnPolish.Label = "AI润色\r\n";
            this.btnPolish.Name = "btnPolish";
            this.btnPolish.ShowImage = true;
            this.btnPolish.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnChooseMistakeTypes
            // 
            this.btnChooseMistakeTypes.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnChooseMistakeTypes.Label = "错误类型\r\n";
            this.btnChooseMistakeTypes.Name = "btnChooseMistakeTypes";
            this.btnChooseMistakeTypes.ShowImage = true;
            this.btnChooseMistakeTypes.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnPrevMistake
            // 
            this.btnPrevMistake.Label = "上一处";
            this.btnPrevMistake.Name = "btnPrevMistake";
            this.btnPrevMistake.ShowImage = true;
            this.btnPrevMistake.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnNextMistake
            // 
            this.btnNextMistake.Label = "下一处";
            this.btnNextMistake.Name = "btnNextMistake";
            this.btnNextMistake.ShowImage = true;
            this.btnNextMistake.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // gpScopeProofreading
            // 
            this.gpScopeProofreading.Items.Add(this.btnClearMark);
            this.gpScopeProofreading.Items.Add(this.btnShowProof);
            this.gpScopeProofreading.Items.Add(this.btnExportExcel);
            this.gpScopeProofreading.Items.Add(this.btnReport);
            this.gpScopeProofreading.Items.Add(this.btnSaveHistory);
            this.gpScopeProofreading.Items.Add(this.btnLoadHistory);
            this.gpScopeProofreading.Items.Add(this.buttonGetLog);
            this.gpScopeProofreading.Items.Add(this.buttonGetUpload);
            this.gpScopeProofreading.Items.Add(this.buttonGetFormula);
            this.gpScopeProofreading.Label = "辅助功能";
            this.gpScopeProofreading.Name = "gpScopeProofreading";
            // 
            // btnClearMark
            // 
            this.btnClearMark.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnClearMark.Label = "清除标记\r\n";
            this.btnClearMark.Name = "btnClearMark";
            this.btnClearMark.ShowImage = true;
            this.btnClearMark.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnShowProof
            // 
            this.btnShowProof.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnShowProof.Label = "显示结果框\r\n";
            this.btnShowProof.Name = "btnShowProof";
            this.btnShowProof.ShowImage = true;
            this.btnShowProof.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnExportExcel
            // 
            this.btnExportExcel.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnExportExcel.Label = "生成勘误表\r\n";
            this.btnExportExcel.Name = "btnExportExcel";
            this.btnExportExcel.ShowImage = true;
            this.btnExportExcel.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnReport
            // 
            this.btnReport.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnReport.Label = "审校报告\r\n";
            this.btnReport.Name = "btnReport";
            this.btnReport.ShowImage = true;
            this.btnReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnSaveHistory
            // 
            this.btnSaveHistory.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSaveHistory.Description = "保存历史结果";
            this.btnSaveHistory.Label = "保存历史结果\r\n";
            this.btnSaveHistory.Name = "btnSaveHistory";
            this.btnSaveHistory.ShowImage = true;
            this.btnSaveHistory.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnLoadHistory
            // 
            this.btnLoadHistory.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLoadHistory.Description = "查看历史结果";
            this.btnLoadHistory.Label = "查看历史结果\r\n";
            this.btnLoadHistory.Name = "btnLoadHistory";
            this.btnLoadHistory.ShowImage = true;
            this.btnLoadHistory.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // buttonGetLog
            // 
            this.buttonGetLog.Label = "获取日志";
            this.buttonGetLog.Name = "buttonGetLog";
            this.buttonGetLog.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonGetLog_Click);
            // 
            // buttonGetUpload
            // 
            this.buttonGetUpload.Label = "获取原文";
            this.buttonGetUpload.Name = "buttonGetUpload";
            this.buttonGetUpload.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonGetUpload_Click);
            // 
            // buttonGetFormula
            // 
            this.buttonGetFormula.Label = "获取公式";
            this.buttonGetFormula.Name = "buttonGetFormula";
            this.buttonGetFormula.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonGetFormula_Click);
            // 
            // groupPrisisionSetting
            // 
            this.groupPrisisionSetting.Items.Add(this.btnCustomize);
            this.groupPrisisionSetting.Items.Add(this.btnThemeColorSelector);
            this.groupPrisisionSetting.Label = "自定义设置";
            this.groupPrisisionSetting.Name = "groupPrisisionSetting";
            // 
            // btnCustomize
            // 
            this.btnCustomize.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCustomize.Label = "自定义词库\r\n";
            this.btnCustomize.Name = "btnCustomize";
            this.btnCustomize.ShowImage = true;
            this.btnCustomize.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnThemeColorSelector
            // 
            this.btnThemeColorSelector.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnThemeColorSelector.Description = "修改颜色";
            this.btnThemeColorSelector.Label = "颜色设置\r\n";
            this.btnThemeColorSelector.Name = "btnThemeColorSelector";
            this.btnThemeColorSelector.ShowImage = true;
            this.btnThemeColorSelector.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // gpHelp
            // 
            this.gpHelp.Items.Add(this.btnSetting);
            this.gpHelp.Items.Add(this.btnAbout);
            this.gpHelp.Items.Add(this.btnLogin);
            this.gpHelp.Items.Add(this.btnDvdActivation);
            this.gpHelp.Items.Add(this.btnUpgrade);
            this.gpHelp.Items.Add(this.btnCheckUpdate);
            this.gpHelp.Items.Add(this.btnManual);
            this.gpHelp.Items.Add(this.btnSwitchIndustry);
            this.gpHelp.Label = "帮助";
            this.gpHelp.Name = "gpHelp";
            // 
            // btnSetting
            // 
            this.btnSetting.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSetting.Label = "设置\r\n";
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.ShowImage = true;
            this.btnSetting.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnAbout
            // 
            this.btnAbout.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAbout.Label = "关于\r\n";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ShowImage = true;
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnLogin
            // 
            this.btnLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnLogin.Label = "登录\r\n";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.ShowImage = true;
            this.btnLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnDvdActivation
            // 
            this.btnDvdActivation.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDvdActivation.Label = "激活\r\n";
            this.btnDvdActivation.Name = "btnDvdActivation";
            this.btnDvdActivation.ShowImage = true;
            this.btnDvdActivation.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUpgrade.Label = "升级\r\n";
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.ShowImage = true;
            this.btnUpgrade.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnCheckUpdate
            // 
            this.btnCheckUpdate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCheckUpdate.Label = "检查更新\r\n";
            this.btnCheckUpdate.Name = "btnCheckUpdate";
            this.btnCheckUpdate.ShowImage = true;
            this.btnCheckUpdate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnManual
            // 
            this.btnManual.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnManual.Label = "操作手册\r\n";
            this.btnManual.Name = "btnManual";
            this.btnManual.ShowImage = true;
            this.btnManual.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // btnSwitchIndustry
            // 
            this.btnSwitchIndustry.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSwitchIndustry.Label = "版本切换\r\n";
            this.btnSwitchIndustry.Name = "btnSwitchIndustry";
            this.btnSwitchIndustry.ShowImage = true;
            this.btnSwitchIndustry.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ButtonClickDisptcher);
            // 
            // checkBoxAllPriSetting
            // 
            this.checkBoxAllPriSetting.Label = "";
            this.checkBoxAllPriSetting.Name = "checkBoxAllPriSetting";
            // 
            // checkBoxCheckPrisision
            // 
            this.checkBoxCheckPrisision.Label = "";
            this.checkBoxCheckPrisision.Name = "checkBoxCheckPrisision";
            // 
            // Quadalor_Menu
            // 
            this.Name = "Quadalor_Menu";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tabQuadalor);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Quadalor_Menu_Load);
            this.tabQuadalor.ResumeLayout(false);
            this.tabQuadalor.PerformLayout();
            this.gpCloudCheck.ResumeLayout(false);
            this.gpCloudCheck.PerformLayout();
            this.gpScopeProofreading.ResumeLayout(false);
            this.gpScopeProofreading.PerformLayout();
            this.groupPrisisionSetting.ResumeLayout(false);
            this.groupPrisisionSetting.PerformLayout();
            this.gpHelp.ResumeLayout(false);
            this.gpHelp.PerformLayout();
            this.ResumeLayout(false);
        }

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabQuadalor;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup gpCloudCheck;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCorrect;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnClearMark;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup gpScopeProofreading;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup gpHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSetting;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupPrisisionSetting;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxAllPriSetting;
        internal Microsoft.Office.Tools.Ribbon.RibbonCheckBox checkBoxCheckPrisision;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnChooseMistakeTypes;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnPrevMistake;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnNextMistake;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnShowProof;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnExportExcel;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCustomize;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUpgrade;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDvdActivation;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnThemeColorSelector;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonGetLog;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonGetUpload;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonGetFormula;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCheckUpdate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSaveHistory;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLoadHistory;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnPolish;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnManual;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSwitchIndustry;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnReport;
    }
}

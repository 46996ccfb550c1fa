using System;
using System.Threading.Tasks;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.CustomWords;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.ViewModels.Presentations.Pages.Customize
{
    public class CustomWordViewModel : NotifyBase
    {
        private BaseWindow host;
        private Views.Presentations.Pages.Customize.CustomWordView control;
        private Visibility descriptionVisibility;
        private Visibility ignoreMistakeVisibility;
        private bool ignoreMistake;

        public BaseWindow Host
        {
            get
            {
                return host;
            }

            set
            {
                host = value;
            }
        }
        public virtual Views.Presentations.Pages.Customize.CustomWordView Control
        {
            get
            {
                return control;
            }

            set
            {
                control = value;
            }
        }



        public CustomWordViewModel()
        {

        }

        public CustomWordViewModel(CustomWordModel CustomWord, CustomWordTypeModel CustomWordType, CorrectionMistake mistake)
        {
            Initialize(CustomWord, CustomWordType, mistake);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(CustomWordModel CustomWord, CustomWordTypeModel CustomWordType, CorrectionMistake mistake)
        {
            this.CustomWord = CustomWord;
            this.CustomWordType = CustomWordType;
            this.Mistake = mistake;
            // The ignore option starts hidden yet switched on, so a mistake passed in is ignored
            // after a successful add unless the view shows the option and the user clears it.
            IgnoreMistakeVisibility =  Visibility.Collapsed;
            DescriptionVisibility = Visibility.Visible;
            IgnoreMistake = true;
            // Confirm is hooked up here rather than in the constructor, so a view model made with
            // the empty constructor has no confirm action until Initialize is called.
            ConfirmCommand.CommandAction = new Action(Confirm);
        }


        /// <summary>
        /// 文档校对错误信息
        /// </summary>
        public CorrectionMistake Mistake { get; set; }

        /// <summary>
        /// 自定义词库类型
        /// </summary>
        public CustomWordTypeModel CustomWordType { get; set; }

        /// <summary>
        /// 自定义词
        /// </summary>
        public CustomWordModel CustomWord { get; set; }

        private CommandBase cancelCommand = new CommandBase();

        /// <summary>
        /// 取消修改
        /// </summary>
        public CommandBase CancelCommand
        {
            get { return cancelCommand; }
            set { cancelCommand = value; }
        }

        private CommandBase confirmCommand = new CommandBase();
        /// <summary>
        /// 确定修改
        /// </summary>
        public CommandBase ConfirmCommand
        {
            get { return confirmCommand; }
            set { confirmCommand = value; }
        }

        /// <summary>
        /// 描述信息显隐
        /// </summary>
        public Visibility DescriptionVisibility
        {
            get { return descriptionVisibility; }
            set
            {
                if (descriptionVisibility != value)
                {
                    descriptionVisibility = value;
                    this.NotifyPropertyChanged(nameof(DescriptionVisibility));
                }
            }
        }

        /// <summary>
        /// 勿检显隐
        /// </summary>
        public Visibility IgnoreMistakeVisibility
        {
            get { return ignoreMistakeVisibility; }
            set
            {
                if (ignoreMistakeVisibility != value)
                {
                    ignoreMistakeVisibility = value;
                    this.NotifyPropertyChanged(nameof(IgnoreMistakeVisibility));
                }
            }
        }

        private bool modifiable = true;
        /// <summary>
        /// 是否可修改
        /// </summary>
        public bool Modifiable
        {
            get { return modifiable; }
            set
            {
                modifiable = value;
                this.NotifyPropertyChanged(nameof(Modifiable));
            }
        }


        /// <summary>
        /// 勿检
        /// </summary>
        public bool IgnoreMistake
        {
            get { return ignoreMistake; }
            set
            {
                if (ignoreMistake != value)
                {
                    ignoreMistake = value;
                    this.NotifyPropertyChanged(nameof(IgnoreMistake));
                }
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            // The word is added off the UI thread; Result blocks only this worker until the add
            // finishes.
            Task.Run(() =>
            {

                var result = this.CustomWordType.AddWord(CustomWord).Result;
                // The mistake and the dialog belong to the UI, so they are touched only through
                // the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (result.IsSuccess())
                    {
                        // The mistake is ignored only when the add succeeded, the user kept the
                        // option on, and a mistake was passed in; adding from the dictionary page
                        // passes none.
                        if (IgnoreMistake && Mistake!=null)
                        {
                            // Selecting all makes the ignore apply to every matching occurrence of
                            // this mistake, not just the one clicked.
                            Mistake.IsSelectAllMistakes = true;
                            Mistake.IgnoreMistakes();
                        }
                    }
                    QuadalorMessageBox.ShowMessageBox(result.GetMessage(),iconvisible: true,isSuccess: result.IsSuccess(),"提示",360,210);
                    // The dialog closes with a true result even when the add failed; the message
                    // box above carries the outcome.
                    Host.DialogResult = true;
                });

            });        
        }
    }
}

/*
 * Bindable state for a message page: the message text, a confirm label, visibility of the fail,
 * success and message icons, the cancel button and the message itself, and the two button
 * commands. Every setter writes and notifies only when the value differs from the stored one. The
 * notification uses the property's literal name, so renaming a property also means changing its
 * string.
 */
using System.Windows;
using Quadalor_Common.Common;

namespace IxtaTor.ViewModels.Presentations.Pages.Sys
{
    public class MessageViewModel : NotifyBase
    {
        string message;

        /// <summary>
        /// Default text of the confirm button; a caller may replace it before the page binds.
        /// </summary>
        public string ConfirmText { get;set; } = "确定";
        public MessageViewModel()
        {
        }
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // Skipping equal values avoids redundant PropertyChanged events.
                if (value != message)
                {
                    message = value;
                    NotifyPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// The Visibility fields start as default(Visibility), which is Visible, so every element
        /// shows until a caller hides it.
        /// </summary>
        Visibility failedImgVisibility;

        public Visibility FailedImgVisibility
        {
            get
            {
                return failedImgVisibility;
            }
            set
            {
                if (value != failedImgVisibility)
                {
                    failedImgVisibility = value;
                    NotifyPropertyChanged("FailedImgVisibility");
                }
            }
        }

        Visibility successImgVisibility;

        public Visibility SuccessImgVisibility
        {
            get
            {
                return successImgVisibility;
            }
            set
            {
                if (value != successImgVisibility)
                {
                    successImgVisibility = value;
                    NotifyPropertyChanged("SuccessImgVisibility");
                }
            }
        }

        Visibility messageIconVisibility;

        public Visibility MessageIconVisibility
        {
            get
            {
                return messageIconVisibility;
            }
            set
            {
                if (value != messageIconVisibility)
                {
                    messageIconVisibility = value;
                    NotifyPropertyChanged("MessageIconVisibility");
                }
            }
        }

        Visibility cancelBtnVisibility;

        public Visibility CancelBtnVisibility
        {
            get
            {
                return cancelBtnVisibility;
            }
            set
            {
                if (value != cancelBtnVisibility)
                {
                    cancelBtnVisibility = value;
                    NotifyPropertyChanged("CancelBtnVisibility");
                }
            }
        }

        /// <summary>
        /// Bindings must use the name exactly as spelled here, MessageVsibility, because that is
        /// also the string passed to NotifyPropertyChanged.
        /// </summary>
        Visibility messageVsibility;

        public Visibility MessageVsibility
        {
            get
            {
                return messageVsibility;
            }
            set
            {
                if (value != messageVsibility)
                {
                    messageVsibility = value;
                    NotifyPropertyChanged("MessageVsibility");
                }
            }
        }

        /// <summary>
        /// Neither command is created here; the code that builds this view model assigns both.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand { get; set; }
        public System.Windows.Input.ICommand ConfirmCommand { get; set; }
    }
}

/*
 * Backs a page that manages custom words grouped by type: it holds the list of types and the
 * chosen one, and exposes the commands the view binds to. Each command reads
 * SelectedCustomWordType when it runs, collects word ids or a word object, and asks for
 * confirmation where the code calls for it. It then calls the chosen type's model on a pool thread
 * and sends the result message back through the WPF dispatcher. Add, edit and batch import open a
 * modal MainWindowV00 that hosts a sub-view, and they wire that sub-view's cancel and confirm
 * commands here. Add and edit reload the type's words whenever their window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Page.Customize;
using IxtaTor.Views.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.ViewModels.Presentations.Pages.Customize
{
    /// <summary>
    /// Derives from NotifyBase, whose NotifyPropertyChanged the setters below call so that bound
    /// controls refresh.
    /// </summary>
    public class DicManagerViewModel : NotifyBase
    {
        private BaseWindow host;
        private DicManagerView control;
        private string description;

        public BaseWindow Host { get => host; set => host = value; }
        public virtual DicManagerView Control { get => control; set => control = value; }

        /// <summary>
        /// The list must hold at least one entry, because First throws on an empty list, and it
        /// must not be null, because Where is called on it.
        /// </summary>
        public DicManagerViewModel(List<CustomWordTypeModel> customWordTypeModels)
        {
            CustomWordTypes = customWordTypeModels;
            // FirstOrDefault yields null when no type carries the LeaderDuty id, and in that case
            // the predefined leader info is not loaded.
            var leaderDuty =  CustomWordTypes.Where(x => x.TypeId == CustomizeWordTypes.LeaderDuty).FirstOrDefault();

            // Started on a pool thread and not awaited, so the constructor returns before the
            // leader info arrives.
            if (leaderDuty != null) { Task.Run(() => leaderDuty.GetPredefinedLeaderInfo()); }

            // The first type in the list becomes the initial selection, so the page opens on it.
            SelectedCustomWordType = CustomWordTypes.First();

            // Each type loads its own words on a separate pool task, and none is awaited, so the
            // lists may still be empty when the page first shows.
            CustomWordTypes.ForEach(x => Task.Run(()=>x.GetCustomWords()));
        }

        public string Description { get => description; set {
                // Raises the change notification only when the text really differs, which keeps
                // repeated equal assignments quiet.
                if (description != value)
                {
                    description = value;
                    NotifyPropertyChanged("Description");
                }
            } }


        private List<CustomWordTypeModel> customWordTypes;
        public List<CustomWordTypeModel> CustomWordTypes
        {
            get { return customWordTypes; }
            set
            {
                // This is a reference comparison, so assigning the same list instance again does
                // not notify, even if its contents have changed.
                if (value == customWordTypes) { return; }

                customWordTypes = value;
                NotifyPropertyChanged("CustomWordTypes");
            }
        }

        private CustomWordTypeModel selectedCustomWordType;
        public CustomWordTypeModel SelectedCustomWordType
        {
            get { return selectedCustomWordType; }
            set
            {
                // Reassigning the type that is already selected does nothing, so no change event
                // fires and bindings are not refreshed.
                if (value == selectedCustomWordType) { return; }

                selectedCustomWordType = value;

                NotifyPropertyChanged("SelectedCustomWordType");
            }
        }

        public ICommand BeginAniCommand { get; set; }

        /// <summary>
        /// Each read of this property builds a new CommandBase. The action reads
        /// SelectedCustomWordType at run time, so it always works on whichever type is selected
        /// when the user clicks.
        /// </summary>
        public ICommand ActiveWordsCommand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        List<int> wordIDs = new List<int>();
                        // Leader-duty types keep their entries in Leaders rather than CustomWords,
                        // so this branch picks the source list. Both lists supply IsSelected and
                        // detection_lexicon_id.
                        if (selectedCustomWordType.TypeId != CustomizeWordTypes.LeaderDuty)
                        {
                            wordIDs = SelectedCustomWordType.CustomWords.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        else
                        {
                            wordIDs = SelectedCustomWordType.Leaders.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        // With nothing ticked, the user gets a failure message and the method
                        // returns before any confirmation or server call.
                        if (wordIDs.Count() == 0) { QuadalorMessageBox.Fail("请先选择词"); return; }

                        // The ids are sent as one comma-separated string; for example, ids 12, 40
                        // and 7 become "12,40,7".
                        string ids = string.Join(",", wordIDs);
                        // Only an explicit true answer goes on to the call; any other answer
                        // leaves the words unchanged.
                        if (QuadalorMessageBox.Ask("确定启用选中的词语么?") == true)
                        {
                            Task.Run(() =>
                            {
                                // Calls HandleWords with arguments 2 and 1. Waiting on Result
                                // blocks this pool thread, not the UI thread.
                                var result = SelectedCustomWordType.HandleWords(2, 1, ids).Result;

                                // The message box is UI, so it is shown through the dispatcher
                                // instead of from the pool thread.
                                Application.Current.Dispatcher.Invoke(() => QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Works the same way as ActiveWordsCommand, except for the prompt and the second
        /// HandleWords argument, which is 2 here instead of 1.
        /// </summary>
        public ICommand UnAcitveWordsCommand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        List<int> wordIDs = new List<int>();
                        if (selectedCustomWordType.TypeId != CustomizeWordTypes.LeaderDuty)
                        {
                            wordIDs = SelectedCustomWordType.CustomWords.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        else
                        {
                            wordIDs = SelectedCustomWordType.Leaders.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        if (wordIDs.Count() == 0) { QuadalorMessageBox.Fail("请先选择词"); return; }

                        string ids = string.Join(",", wordIDs);
                        if (QuadalorMessageBox.Ask("确定停用选中的词语么?") == true)
                        {
                            Task.Run(() =>
                            {
                                // The 2, 2 pair sent here is the only thing that tells the server
                                // this from the activate call, which sends 2, 1.
                                var result = SelectedCustomWordType.HandleWords(2, 2, ids).Result;

                                Application.Current.Dispatcher.Invoke(() => QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            });
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Same selection and confirmation flow as the two commands above, but HandleWords receives
        /// 3 as its first argument.
        /// </summary>
        public ICommand DeleteWordsCommmand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        List<int> wordIDs = new List<int>();
                        if (selectedCustomWordType.TypeId != CustomizeWordTypes.LeaderDuty)
                        {
                            wordIDs = SelectedCustomWordType.CustomWords.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        else
                        {
                            wordIDs = SelectedCustomWordType.Leaders.Where(x => x.IsSelected).Select(x => x.detection_lexicon_id).ToList();
                        }
                        if (wordIDs.Count() == 0) { QuadalorMessageBox.Fail("请先选择词"); return; }

                        string ids = string.Join(",", wordIDs);
                        if (QuadalorMessageBox.Ask("确定删除选中的词语么?") == true)
                        {
                            Task.Run(() =>
                            {
                                var result = SelectedCustomWordType.HandleWords(3, 2, ids).Result;

                                Application.Current.Dispatcher.Invoke(() => QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Collects every entry of the selected type, ignoring IsSelected, and then sends them with
        /// the same HandleWords arguments as DeleteWordsCommmand.
        /// </summary>
        public ICommand ClearAllCommand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        List<int> wordIDs = new List<int>();
                        if (selectedCustomWordType.TypeId != CustomizeWordTypes.LeaderDuty)
                        {
                            // No IsSelected filter is applied here, unlike the selection-based
                            // commands, so every loaded word of the type is included.
                            wordIDs = SelectedCustomWordType.CustomWords.Select(x => x.detection_lexicon_id).ToList();
                        }
                        else
                        {
                            wordIDs = SelectedCustomWordType.Leaders.Select(x => x.detection_lexicon_id).ToList();
                        }
                        // Fires only when the type has no loaded entries at all, since selection
                        // plays no part in this command.
                        if (wordIDs.Count() == 0) { QuadalorMessageBox.Fail("请先选择词"); return; }

                        string ids = string.Join(",", wordIDs);
                        if (QuadalorMessageBox.Ask("确定清空选中的词语么?") == true)
                        {
                            Task.Run(() =>
                            {
                                // Uses the same 3, 2 arguments as the multi-delete; the two
                                // commands differ only in which ids they pass.
                                var result = SelectedCustomWordType.HandleWords(3, 2, ids).Result;

                                Application.Current.Dispatcher.Invoke(() => QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Opens a modal import dialog and defines its cancel, confirm and template-download
        /// commands here, so that they can reach SelectedCustomWordType and the dialog window.
        /// </summary>
        public ICommand BatchImportCommand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        MainWindowV00 importWindow = new MainWindowV00();
                        importWindow.Height = 301;
                        importWindow.Width = 365;
                        // The view is given the window, and the window then hosts the view through
                        // its view model.
                        BatchImportView batchImportView = new BatchImportView(importWindow);
                        importWindow.ViewModel.AddContent(batchImportView);

                        batchImportView.ViewModel.CancelCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                importWindow.Close();
                            }
                        };

                        batchImportView.ViewModel.ConfirmCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                Task.Run(() =>
                                {
                                    // Opens the file at the chosen path read-only with
                                    // FileShare.ReadWrite, so the file can be read even while
                                    // another program holds it open for writing. The stream and
                                    // the selected type are both handed to AddBatchWords.
                                    var result = SelectedCustomWordType.AddBatchWords(new System.IO.FileStream(batchImportView.ViewModel.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), SelectedCustomWordType).Result;

                                    Application.Current.Dispatcher.Invoke(()=> 
                                    {
                                        // The dialog closes whenever the success flag is set, even
                                        // if succ_arr turns out to be empty.
                                        if (result.success)
                                        {
                                            importWindow.Close();
                                        }

                                        // For example, three entries in error_arr add a suffix
                                        // reporting 3 failures. When error_arr is empty or
                                        // missing, the suffix is empty.
                                        var failureText = result.data?.error_arr?.Length > 0 ? $" 失败{result.data?.error_arr?.Length}条" : "";
                                        var errorMsg = result.data?.error_arr?.Length > 0 ? result.data?.error_arr?.First().msg : "";
                                        // Example: success with 5 entries in succ_arr and 2 in
                                        // error_arr gives the success text with 5 plus the failure
                                        // suffix with 2. Success with an empty succ_arr, or a
                                        // failed call, gives the failure text followed by the
                                        // first error's msg, or by nothing when there are no
                                        // errors.
                                        string strMsg = result.success ? result.data?.succ_arr?.Length > 0 ? $"成功导入{result.data?.succ_arr?.Length}条数据" + failureText : $"导入失败:{errorMsg}" : $"导入失败:{errorMsg}";
                                        // Shown as a success only when the flag is set and at
                                        // least one row was imported; otherwise it is shown as a
                                        // failure.
                                        QuadalorMessageBox.ShowMessageBox(strMsg, isSuccess: result.success && result.data?.succ_arr?.Length > 0);
                                    });
                                });
                            }
                        };

                        batchImportView.ViewModel.DownloadExcelTemplateCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                // Passes the current type so the template download can be matched
                                // to it.
                                batchImportView.ViewModel.downLoadExcelTemplate(SelectedCustomWordType);
                            }
                        };

                        // ShowDialog blocks this command until the dialog closes, which happens
                        // through cancel, a successful confirm, or the window frame.
                        importWindow.ShowDialog();
                    }
                };
            }
        }

        /// <summary>
        /// Deletes the single word passed as the command parameter, with the same 3, 2 arguments as
        /// the multi-delete. No empty-selection check is needed because exactly one id is sent.
        /// </summary>
        public ICommand DeleteWordCommmand
        {
            get
            {
                return new CommandBase<CustomWordModel>
                {
                    CommandAction = (CustomWordModel  word) =>
                    {
                        string wordIDs = word.detection_lexicon_id.ToString();
                        if (QuadalorMessageBox.Ask("确定删除选中的词语么?") == true)
                        {
                            Task.Run(() =>
                            {
                                var result = SelectedCustomWordType.HandleWords(3, 2, wordIDs).Result;

                                Application.Current.Dispatcher.Invoke(() => QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            });
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Runs without any confirmation. The status is stepped with Next, converted by
        /// GetServerWordStatus into the value sent as the second HandleWords argument, and then
        /// sent with 2 as the first argument.
        /// </summary>
        public ICommand ChangeStatusCommand
        {
            get
            {
                return new CommandBase<CustomWordModel>
                {
                    CommandAction = (CustomWordModel  word) =>
                    {
                        Task.Run(() =>
                        {
                            // The local status changes before the server call, so a bound view can
                            // show the new state straight away.
                            word.word_status = (CustomWordStatusEnums)word.word_status.Next();
                            int wordStatus = word.GetServerWordStatus();
                            var result = SelectedCustomWordType.HandleWords(2, wordStatus, word.detection_lexicon_id.ToString()).Result;
                            if (result.IsSuccess() == false)
                            {
                                // On failure the status is stepped once more with Next instead of
                                // being restored from a saved copy, and then the server's message
                                // is shown.
                                word.word_status = (CustomWordStatusEnums)word.word_status.Next();
                                Application.Current.Dispatcher.Invoke(()=>QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess()));
                            }
                        });
                    }
                };
            }
        }

        /// <summary>
        /// Picks a leader or plain-word editor based on the word's own word_type, then wires its
        /// cancel and confirm commands and shows it modally.
        /// </summary>
        public ICommand EditWordCommand
        {
            get
            {
                return new CommandBase<CustomWordModel>
                {
                    CommandAction = (CustomWordModel  word) =>
                    {
                        MainWindowV00 editWindow = new MainWindowV00();
                        CustomWordViewModel viewModel = null;

                        if (word.word_type == CustomizeWordTypes.LeaderDuty)
                        {
                            LeaderView leaderView = new LeaderView(editWindow);
                            viewModel = leaderView.ViewModel;
                            editWindow.ViewModel.AddContent(leaderView);
                        }
                        else
                        {
                            CustomWordView customWordView = new CustomWordView(editWindow);
                            viewModel = customWordView.ViewModel;
                            editWindow.ViewModel.AddContent(customWordView);
                        }

                        // The same word object given to the editor here is the one later passed to
                        // EditWords.
                        viewModel.Initialize(word, SelectedCustomWordType, null);
                        viewModel.CancelCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                editWindow.Close();
                            }
                        };

                        viewModel.ConfirmCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                Task.Run(() =>
                                {
                                    // The dialog closes only on success; on failure it stays open
                                    // with the server message shown, so the user can correct the
                                    // entry and try again.
                                    var result = SelectedCustomWordType.EditWords(word).Result;

                                    Application.Current.Dispatcher.Invoke(()=>
                                    {
                                        if (result.IsSuccess())
                                        {
                                            editWindow.Close();
                                        }
                                        QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess());
                                    });
                                });
                            }
                        };
                        // The default width fits the plain-word editor, and leader words get a
                        // larger window on the next lines.
                        editWindow.Width = 436;

                        if (word.word_type == CustomizeWordTypes.LeaderDuty)
                        {
                            editWindow.Width = 600;
                            editWindow.Height = 550;
                        }

                        // Runs on every close, whether by cancel, by confirm or by the frame, and
                        // reloads the words of the type that is selected at that moment.
                        editWindow.Closing += (s, e) =>
                        {
                            Task.Run(() => 
                            {
                                SelectedCustomWordType.GetCustomWords();
                            });
                        };
                        editWindow.ShowDialog();
                    }
                };
            }
        }

        public ICommand AddWordCommand
        {
            get
            {
                return new CommandBase
                {
                    CommandAction = () =>
                    {
                        // Starts as a plain word whose type is the selected one. For leader duty
                        // it is replaced by a LeaderModel, which the assignment shows is a
                        // CustomWordModel.
                        CustomWordModel word = new CustomWordModel
                        {
                            word_type = selectedCustomWordType.TypeId,
                        };

                        if (SelectedCustomWordType.TypeId == CustomizeWordTypes.LeaderDuty)
                        {
                            LeaderModel leaderModel = new LeaderModel();
                            leaderModel.customWordType = SelectedCustomWordType;
                            leaderModel.word_type = SelectedCustomWordType.TypeId;
                            // The organ name and id arrays are created with three empty slots
                            // each, and the administrative level starts at County.
                            leaderModel.organ_str = new string[3];
                            leaderModel.organ_id = new string[3];
                            leaderModel.administrative_type = GovernmentLevel.County;
                            word = leaderModel;
                        }

                        MainWindowV00 editWindow = new MainWindowV00();
                        CustomWordViewModel viewModel = null;

                        if (word.word_type == CustomizeWordTypes.LeaderDuty)
                        {
                            LeaderView leaderView = new LeaderView(editWindow);
                            viewModel = leaderView.ViewModel;
                            editWindow.ViewModel.AddContent(leaderView);
                        }
                        else
                        {
                            CustomWordView customWordView = new CustomWordView(editWindow);
                            viewModel = customWordView.ViewModel;
                            editWindow.ViewModel.AddContent(customWordView);
                        }

                        viewModel.Initialize(word, SelectedCustomWordType, null);
                        viewModel.CancelCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                editWindow.Close();
                            }
                        };

                        viewModel.ConfirmCommand = new CommandBase
                        {
                            CommandAction = () =>
                            {
                                Task.Run(() =>
                                {
                                    // The checks run on the pool thread and report through the
                                    // dispatcher. An empty word text is rejected, with the message
                                    // built from the type's Title.
                                    if (string.IsNullOrEmpty(word.word_text)) {
                                        Application.Current.Dispatcher.Invoke(() => 
                                        {
                                            var text = SelectedCustomWordType.Title + "不能为空";
                                            QuadalorMessageBox.ShowMessageBox(text, isSuccess: false);
                                        }); 
                                        return;
                                    }
                                    // A reason is required only when the type's
                                    // IsWordReasonNameNecessary flag is set, and the message then
                                    // uses WordReasonName.
                                    if (SelectedCustomWordType.IsWordReasonNameNecessary && string.IsNullOrEmpty(word.word_reason))
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            var text = SelectedCustomWordType.WordReasonName + "不能为空";
                                            QuadalorMessageBox.ShowMessageBox(text, isSuccess: false);
                                        });
                                        return;
                                    }

                                    
                                    // Reached only when both checks pass. As with editing, the
                                    // window closes only when the result reports success.
                                    var result = SelectedCustomWordType.AddWord(word).Result;

                                    Application.Current.Dispatcher.Invoke(()=>
                                    {
                                        if (result.IsSuccess())
                                        {
                                            editWindow.Close();
                                        }

                                        QuadalorMessageBox.ShowMessageBox(result.msg, isSuccess: result.IsSuccess());
                                    });
                                });
                            }
                        };

                        // Uses the same sizing as the edit dialog: 436 wide by default, and 600 by
                        // 550 for leader words.
                        editWindow.Width = 436;

                        if (word.word_type == CustomizeWordTypes.LeaderDuty)
                        {
                            editWindow.Width = 600;
                            editWindow.Height = 550;
                        }

                        editWindow.Closing += (s, e) =>
                        {
                            Task.Run(() =>
                            {
                                SelectedCustomWordType.GetCustomWords();
                            });
                        };
                        editWindow.ShowDialog();
                    }
                };
            }
        }
    }
}

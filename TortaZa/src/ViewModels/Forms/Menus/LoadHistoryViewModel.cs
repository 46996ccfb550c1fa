/*
 * Loads a stored proofreading result for the active document from the history service. The lookup
 * key is an MD5 of the saved file. When the service returns a result, its mistakes replace the
 * document's current ones, a notice is shown, and the list is cached in the app's temporary
 * mistake store under the file's full path. When no result comes back, a second lookup by file
 * name alone tells a file changed since proofreading apart from one never proofread. Any exception
 * ends in a failure message box.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Serilog;
using System.Collections.Generic;
using System.IO;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Core;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Models.Services.Entities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.ViewModels.Presentations.Page.TaskPanel;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class LoadHistoryViewModel : IInvocable
    {
        /// <summary>
        /// This is async void and is not awaited by the menu, so every error has to be handled by
        /// the catch below.
        /// </summary>
        public async void Invoke()
        {
            Log.Information("查看历史记录");

            try
            {
                DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                CorrectHistoryEntity correctHistoryEntity = new CorrectHistoryEntity();
                // UniqueId serves as the document's path on disk. A document that has never been
                // saved has no file there and falls to the else branch.
                string fullName = assembly.UniqueId;
                string dest = Path.Combine(Path.GetDirectoryName(fullName), "dest.tmp");
                if (File.Exists(fullName))
                {
                    // The hash is taken from a copy of the file as last saved, so unsaved edits in
                    // the window do not change it. The overwrite flag replaces any leftover
                    // dest.tmp.
                    File.Copy(fullName, dest, true);
                    correctHistoryEntity.fileMd5 = EncryptUtil.GetFileMD5(dest);
                    File.Delete(dest);
                    string result = await Service.GetHistory(correctHistoryEntity);
                    CorrectHistoryResponseEntity historyResult = JsonConvert.DeserializeObject<CorrectHistoryResponseEntity>(result);
                    // A missing response or missing data means the service has no result for this
                    // hash.
                    if (historyResult != null && historyResult.data != null)
                    {
                        // Current mistakes are cleared first, so the history list is not mixed
                        // with an earlier check's results.
                        assembly.ClearMistakes();
                        // sourceJson carries the mistake list as a JSON string nested inside the
                        // response.
                        List<CorrectionMistake> minstakeList = JsonConvert.DeserializeObject<List<global::Quadalor_Common.Models.Corrections.CorrectionMistake>>(historyResult.data.sourceJson);
                        Globals.ThisAddIn.LoadHistory(minstakeList);
                        QuadalorMessageBox.Success("当前结果为历史校对结果\r\n修改原文内容会导致部分结果无法还原，若体验最新能力请点击\"开始校对\"", true, "提示", 360, 210);
                        // If the path is already cached, its list is replaced in place; otherwise
                        // a new entry is added.
                        CorrectionInformationEntity search = App.CorrectionMistakeTemporary.FindName(fullName, HostProducts.Wps);
                        if (search == null)
                        {
                            CorrectionInformationEntity entity = new CorrectionInformationEntity();
                            entity.FullPath = fullName;
                            entity.CorrectionMistakes = minstakeList;
                            App.CorrectionMistakeTemporary.Add(entity, HostProducts.Wps);
                        }
                        else
                        {
                            search.CorrectionMistakes = minstakeList;
                        }
                    }
                    else// 获取历史结果为空。可能是因原应用文件名相同但修改了文档内容。哈希值不同导致的
                    {
                        // A new entity is built so that this request sends only the file name,
                        // without the hash.
                        correctHistoryEntity = new CorrectHistoryEntity();
                        correctHistoryEntity.fileName = Path.GetFileName(fullName);
                        string fileResult = await Service.GetHistory(correctHistoryEntity);
                        CorrectHistoryResponseEntity fileHistoryResult = JsonConvert.DeserializeObject<CorrectHistoryResponseEntity>(fileResult);
                        // A hit by name after a miss by hash means this file was proofread before
                        // but has changed since.
                        if (fileHistoryResult != null && fileHistoryResult.data != null)
                        {
                            Log.Information("文件已修改，请重新校对");
                            QuadalorMessageBox.Fail("文件内容已变化，无法加载历史校对结果\r\n请重新点击\"开始校对\"", true, "提示", 360, 210);
                        }
                        else
                        {
                            QuadalorMessageBox.Fail("暂无结果，请先校对", true, "提示", 360, 210);
                        }
                    }
                }
                else
                {
                    QuadalorMessageBox.Fail("无法提取文件特征值，请先保存文件", true, "提示", 360, 210);
                    Log.Information("file {0} not found", fullName);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                QuadalorMessageBox.Fail("加载历史校对结果失败", true, "提示", 360, 210);
            }
        }
    }
}

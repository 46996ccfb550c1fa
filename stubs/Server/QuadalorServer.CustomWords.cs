// Stand-in for the service's custom word store (customWord.* and the web login address of
// user/tokenAuthentication): the words each account adds are kept in memory; a batch import reads the
// rows of the Excel file sent, laid out as the add-in's import reads its template.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>account → its words: the fields sent, with detection_lexicon_id and word_status</summary>
        private readonly Dictionary<string, List<Dictionary<string, object>>> customWords = new Dictionary<string, List<Dictionary<string, object>>>();

        private int lastWordId;

        /// <summary>Request fields that are not the word's own.</summary>
        private static readonly string[] requestFields = { "token", "midu_user_id", "midu_user_token", "from", "IsSelected", "organ_str", "organ_id", "file" };

        private static readonly string[] numberFields = { "detection_lexicon_id", "word_type", "word_status", "administrative_type" };

        partial void RouteCustomWords()
        {
            Route("customWord/getLeaders", form => Authorized(form, user => Ok(new { list = Words(user, form["word_type"], ""), pageInfo = new { page = 1, totalPage = 1 } })));
            Route("customWord/getLeaderSelections", form => Authorized(form, user => Ok(new
            {
                post = Words(user, form["word_type"], "").Select(x => new { administrative_type = (int)x["administrative_type"] == 0 ? 1 : 2, name = x["duty_str"] })
                    .Where(x => x.name != null).Distinct()
            })));
            Route("customWord/handleWord", form => Authorized(form, user => HandleWords(user, form)));
            foreach (var path in new[] { "addWord", "addLeader", "saveWord", "saveLeader", "saveLeaderSort" })
            {
                Route("customWord/" + path, form => Authorized(form, user => SaveWord(user, Fields(form)) is string error ? Fail(400, error) : Done("保存成功")));
            }
            foreach (var path in new[] { "addBatchWord", "addBatchLeader" })
            {
                Route("customWord/" + path, form => Authorized(form, user => ImportWords(user, form, path == "addBatchLeader")));
            }
            Route("user/tokenAuthentication", form => Authorized(form, user => Ok(new { login_url = listener.Prefixes.First() + "customize?token=" + form["token"] })));
        }

        private static object Done(string msg) => new { code = 200, msg };

        private List<Dictionary<string, object>> Store(string user)
        {
            if (!customWords.TryGetValue(user, out var words))
            {
                customWords[user] = words = new List<Dictionary<string, object>>();
            }
            return words;
        }

        /// <summary>The account's words of one type (its number) whose text holds keyword.</summary>
        private List<Dictionary<string, object>> Words(string user, string type, string keyword)
        {
            lock (customWords)
            {
                return Store(user).Where(x => (int)x["word_type"] == int.Parse(type)
                    && ((string)x["word_text"]).Contains(keyword ?? "")).ToList();
            }
        }

        private static Dictionary<string, object> Fields(NameValueCollection form)
        {
            return form.AllKeys.Where(x => !requestFields.Contains(x))
                .ToDictionary(x => x, x => numberFields.Contains(x) ? int.TryParse(form[x], out var n) ? n : 0 : (object)form[x]);
        }

        /// <summary>
        /// Changes a word known by its id, or adds a new one; returns the reason when it is refused.
        /// </summary>
        private string SaveWord(string user, Dictionary<string, object> word)
        {
            lock (customWords)
            {
                var words = Store(user);
                word.TryGetValue("detection_lexicon_id", out var id);
                var stored = words.Find(x => x["detection_lexicon_id"].Equals(id));
                var text = word.TryGetValue("word_text", out var value) ? value as string : null;
                if (string.IsNullOrWhiteSpace(text))
                {
                    return "词语不能为空";
                }
                if (words.Any(x => x != stored && x["word_type"].Equals(word["word_type"]) && x["word_text"].Equals(text)))
                {
                    return "“" + text + "”已存在";
                }
                if (stored != null)
                {
                    word.ToList().ForEach(x => stored[x.Key] = x.Value);
                    return null;
                }
                word["detection_lexicon_id"] = ++lastWordId;
                word["word_status"] = 1;
                word.TryGetValue("administrative_type", out var level);
                word["administrative_type"] = level ?? 0;
                words.Add(word);
                return null;
            }
        }

        /// <summary>handle_type 2 sets the status of the ids, 3 deletes them.</summary>
        private object HandleWords(string user, NameValueCollection form)
        {
            var ids = (form["detection_lexicon_ids"] ?? "").Split(',').Select(x => int.TryParse(x, out var n) ? n : 0).ToList();
            lock (customWords)
            {
                var words = Store(user).Where(x => ids.Contains((int)x["detection_lexicon_id"])).ToList();
                if (words.Count == 0)
                {
                    return Fail(400, "词语不存在");
                }
                if (form["handle_type"] == "3")
                {
                    Store(user).RemoveAll(words.Contains);
                    return Done("删除成功");
                }
                words.ForEach(x => x["word_status"] = int.Parse(form["status"]));
                return Done("操作成功");
            }
        }

        /// <summary>
        /// Adds the rows of the Excel file sent: words with their reason in the first two columns below a
        /// title and a header row; leaders on the sheets 中央领导人信息 (header first: name, three organs,
        /// duty) and 地方领导人信息 (name, province, city, county, town, village, three organs, duty).
        /// </summary>
        private object ImportWords(string user, NameValueCollection form, bool leaders)
        {
            IWorkbook workbook;
            try
            {
                workbook = WorkbookFactory.Create(new MemoryStream(Convert.FromBase64String(form["file"] ?? "")));
            }
            catch (Exception)
            {
                return Fail(400, "文件无法读取");
            }
            var fields = new[] { "word_text", "word_reason" };
            var central = new[] { "word_text", "organ_str_one", "organ_str_two", "organ_str_three", "duty_str" };
            var local = new[] { "word_text", "province_name", "city_name", "county_name", "town_name", "village_name", "organ_str_one", "organ_str_two", "organ_str_three", "duty_str" };
            var succ = new List<object>();
            var errors = new List<object>();
            for (int s = 0; s < (leaders ? Math.Min(2, workbook.NumberOfSheets) : 1); s++)
            {
                var sheet = workbook.GetSheetAt(s);
                var isCentral = sheet.SheetName == "中央领导人信息";
                var columns = !leaders ? fields : isCentral ? central : local;
                for (int r = isCentral ? 1 : 2; r <= sheet.LastRowNum; r++)
                {
                    var row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    var word = columns.Select((x, i) => new { x, v = row.GetCell(i)?.ToString().Trim() })
                        .ToDictionary(x => x.x, x => (object)x.v);
                    word["word_type"] = int.Parse(form["word_type"]);
                    word["administrative_type"] = leaders && !isCentral ? 1 : 0;
                    var error = SaveWord(user, word);
                    (error is null ? succ : errors).Add(new { word_type = word["word_type"], word_text = word["word_text"], word_reason = word.TryGetValue("word_reason", out var reason) ? reason : null, msg = error ?? "" });
                }
            }
            return new { code = 200, msg = "导入完成", data = new { succ_arr = succ, error_arr = errors } };
        }
    }
}

// Stand-in for the correction service's correction, polish, format and formula endpoints. Every answer
// is computed from the text or pictures sent: known wrong words (a small table) are reported where they
// occur with their right word as the suggestion, positions counted in the text sent; a polish runs as a
// task whose progress advances with each query.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>Wrong word → right word, as the text check knows them.</summary>
        public Dictionary<string, string> WrongWords { get; } = new Dictionary<string, string>
        {
            { "按装", "安装" }, { "即然", "既然" }, { "再接再励", "再接再厉" }, { "迫不急待", "迫不及待" },
            { "一愁莫展", "一筹莫展" }, { "teh", "the" }, { "recieve", "receive" },
        };

        /// <summary>Text with a wrong reading → the same text with its right reading (phonetic text is the base text followed by its reading).</summary>
        public Dictionary<string, string> WrongReadings { get; } = new Dictionary<string, string>
        {
            { "银行xíng", "银行háng" }, { "重庆zhòng", "重庆chóng" }, { "长大cháng", "长大zhǎng" },
        };

        /// <summary>Wording the polish improves: repeated words and wordy phrases.</summary>
        public Dictionary<string, string> Wordings { get; } = new Dictionary<string, string>
        {
            { "的的", "的" }, { "了了", "了" }, { "进行了研究", "研究了" }, { "在这个时候", "此时" },
        };

        /// <summary>Polish tasks by id: progress so far and the text polished.</summary>
        private readonly Dictionary<string, (int Progress, string Text)> polishTasks = new Dictionary<string, (int, string)>();

        /// <summary>Mistakes users reported as accepted or ignored: account → words.</summary>
        public Dictionary<string, List<string>> IgnoreReports { get; } = new Dictionary<string, List<string>>();

        /// <summary>Each account's important-note switch.</summary>
        public Dictionary<string, string> ImportantNoteSwitches { get; } = new Dictionary<string, string>();

        partial void RouteCorrection()
        {
            Route("correct/text", form => Authorized(form, user => new { code = 200, msg = "", checklist = Find(form, WrongWords, 1, 101, "错别字"), importantnote = new object[0] }));
            Route("correct/phonetic", form => Authorized(form, user => new { code = 200, msg = "", checklist = Find(form, WrongReadings, 16, 5, "注音错误") }));
            Route("correct/format", form => Authorized(form, user => Ok(Numbering(form["text"] ?? ""))));
            Route("correct/formula", form => Authorized(form, user => Ok(Formulas(JObject.Parse(form["data"] ?? "{}")))));
            Route("correct/ignoreReport", form => Authorized(form, user => Report(user, form["word"])));
            Route("correct/importantNote", form => Authorized(form, user => SwitchImportantNote(user, form["status"])));
            Route("polish/start", form => Authorized(form, user => StartPolish(form["text"] ?? "")));
            Route("polish/progress", form => Authorized(form, user => PolishProgress(form["task_id"])));
            Route("polish/stop", form => Authorized(form, user => { lock (polishTasks) { return polishTasks.Remove(form["task_id"] ?? "") ? Ok(null) : Fail(404, "任务不存在"); } }));
        }

        /// <summary>
        /// The mistakes of one kind in the form's text, when its ability (belongId) is among the
        /// form's comma-separated ability list; a form with no list (the phonetic call) asks for all.
        /// </summary>
        private static List<object> Find(NameValueCollection form, Dictionary<string, string> table, int typeId, int belongId, string typeName)
        {
            string ability = form["ability"];
            return ability is null || ability.Split(',').Contains(belongId.ToString()) ? Find(form["text"], table, typeId, belongId, typeName) : new List<object>();
        }

        /// <summary>
        /// Every occurrence of a table key in text, with the table's value as the suggestion; positions
        /// count characters as the add-in does (a surrogate pair is one).
        /// </summary>
        private static List<object> Find(string text, Dictionary<string, string> table, int typeId, int belongId, string typeName)
        {
            text ??= "";
            var found = new List<(int Index, string Wrong, string Right)>();
            foreach (var pair in table)
            {
                for (int index = text.IndexOf(pair.Key, StringComparison.Ordinal); index >= 0; index = text.IndexOf(pair.Key, index + pair.Key.Length, StringComparison.Ordinal))
                {
                    found.Add((index, pair.Key, pair.Value));
                }
            }
            return found.OrderBy(x => x.Index).Select(x => Mistake(text, x.Index, x.Wrong, x.Right, typeId, belongId, typeName)).ToList();
        }

        private static object Mistake(string text, int index, string wrong, string right, int typeId, int belongId, string typeName)
        {
            int start = Units(text.Substring(0, index));
            int contextStart = Math.Max(0, index - 10);
            return new
            {
                Word = wrong,
                WordHtml = wrong,
                Context = text.Substring(contextStart, Math.Min(text.Length, index + wrong.Length + 10) - contextStart),
                Suggestions = right is null ? new object[0] : new object[] { new { Suggestion = right, Score = 1.0 } },
                Type = new { id = typeId, belongId, name = typeName, desc = typeName },
                Confidence = 1,
                PositionStart = start,
                PositionEnd = start + Units(wrong),
                Explanation = right is null ? typeName : $"“{wrong}”应为“{right}”",
            };
        }

        private static int Units(string text)
        {
            return text.Count(c => !char.IsLowSurrogate(c));
        }

        /// <summary>
        /// Figure and table numbers must not skip: a 图/表 number beyond the highest one so far plus one is
        /// reported with the number that should come next.
        /// </summary>
        private static List<object> Numbering(string text)
        {
            var result = new List<object>();
            var highest = new Dictionary<string, int> { { "图", 0 }, { "表", 0 } };
            foreach (Match match in Regex.Matches(text, "(图|表)(\\d+)"))
            {
                string label = match.Groups[1].Value;
                int number = int.Parse(match.Groups[2].Value);
                if (number > highest[label] + 1)
                {
                    result.Add(Mistake(text, match.Index, match.Value, label + (highest[label] + 1), label == "图" ? 11 : 12, 3902, "序号"));
                }
                highest[label] = Math.Max(highest[label], number);
            }
            return result;
        }

        /// <summary>
        /// The stand-in reads no pictures: each distinct formula picture sent is reported for review by
        /// its hash, with no corrected formula offered.
        /// </summary>
        private static List<object> Formulas(JObject request)
        {
            var items = request["listFormulaCheckItemReqDTO"] as JArray ?? new JArray();
            return items.Where(x => (int?)x["imageType"] == 0 && x["hash"] != null).Select(x => (string)x["hash"]).Distinct()
                .Select(hash => (object)new
                {
                    Word = "公式┃",
                    Context = hash,
                    Suggestions = new[] { new { Suggestion = "┃", Score = 0.0 } },
                    Type = new { id = 2, belongId = 3903, name = "公式", desc = "请核对公式" },
                    Confidence = 3,
                    PositionStart = 0,
                    PositionEnd = 0,
                }).ToList();
        }

        private object Report(string user, string word)
        {
            lock (IgnoreReports)
            {
                if (!IgnoreReports.TryGetValue(user, out var words))
                {
                    IgnoreReports[user] = words = new List<string>();
                }
                words.Add(word);
                return Ok(new { count = words.Count });
            }
        }

        private object SwitchImportantNote(string user, string status)
        {
            if (status != "ON" && status != "OFF")
            {
                return Fail(400, "状态无效");
            }
            lock (ImportantNoteSwitches)
            {
                ImportantNoteSwitches[user] = status;
            }
            return Ok(new { status });
        }

        private object StartPolish(string text)
        {
            string taskId = Guid.NewGuid().ToString("N");
            lock (polishTasks)
            {
                polishTasks[taskId] = (0, text);
            }
            return new { code = 200, msg = "", async = true, task_id = taskId };
        }

        /// <summary>
        /// Each query moves a task half way: its progress, then its result once it reaches 100.
        /// </summary>
        private object PolishProgress(string taskId)
        {
            lock (polishTasks)
            {
                if (!polishTasks.TryGetValue(taskId ?? "", out var task))
                {
                    return Fail(404, "任务不存在");
                }
                int progress = task.Progress + 50;
                if (progress < 100)
                {
                    polishTasks[taskId] = (progress, task.Text);
                    return Ok(progress);
                }
                polishTasks.Remove(taskId);
                return Ok(new { code = 200, msg = "", checklist = Find(task.Text, Wordings, 18, 28, "智能润色") });
            }
        }
    }
}

/*
 * Keeps four ranges for one correction (article, upload, format and phonetic) and a per-character
 * list built from the article text. AddCorrectionRange fills that list, so it has to run before
 * any relocation. Each entry is flagged visible when it matches the uploaded text. Relocation
 * takes a string from the uploaded text and a search offset, and returns the document begin
 * position and end position (one past the last character), or -1, -1. Upload relocation searches
 * the visible characters, then widens to hidden ones and rewrites the search string with EQ field
 * codes. Phonetic relocation pairs occurrences in the phonetic text with matching EQ fields by
 * rank, and falls back to upload relocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;

namespace IxtaTor.Models.Corrections
{
    public class WordCorrectionFragment : CorrectionFragmentAbstract
    {
        private CorrectionRangeAbstract uploadRange;
        private CorrectionRangeAbstract articleRange;
        private CorrectionRangeAbstract formatRange;
        private CorrectionRangeAbstract phoneticRange;



        public override CorrectionRangeAbstract UploadRange { get => uploadRange; set => uploadRange = value; }
        public override CorrectionRangeAbstract ArticleRange { get => articleRange; set => articleRange = value; }
        public override CorrectionRangeAbstract FormatRange { get => formatRange; set => formatRange = value; }
        public override CorrectionRangeAbstract PhoneticRange { get => phoneticRange; set => phoneticRange = value;}

        #region 构造函数
        public WordCorrectionFragment() : base()
        {
            uploadRange = new WordCorrectionRange();
            articleRange = new WordCorrectionRange();
            FormatRange = new WordCorrectionRange();
            PhoneticRange = new WordCorrectionRange();
        }

        /// <summary>
        /// The string is not used and all four ranges stay null, so the position getters return 0
        /// until ranges are added.
        /// </summary>
        public WordCorrectionFragment(string _text) : base()
        {
        }
        #endregion
        public override int GetFirstStartPosition(bool containUnvisibleCharacter = false)
        {
            int _start = 0;            
            // With no article range the first start position is 0.
            if (ArticleRange != null)        
                _start = ArticleRange.Start;
            else
            { Console.WriteLine(111); }
            return _start;
        }

        public override int GetLastEndPosition(bool containUnvisibleCharacter = false)
        {
            int _end = 0;
            
            // With no article range the last end position is 0.
            if (ArticleRange != null)
                _end = ArticleRange.End;
            else
            { Console.WriteLine(111); }
            return _end;
        }
        public override void AddCorrectionRange(CorrectionRangeAbstract _article, CorrectionRangeAbstract _upload,CorrectionRangeAbstract _format, CorrectionRangeAbstract _Phonetic)
        {
            ArticleRange = _article;
            
            UploadRange = _upload;

            FormatRange = _format;
            PhoneticRange = _Phonetic;
            int articleStart = ArticleRange.Start;
            // Matching runs from the end of both texts toward the start.
            int uploadIndex = HostHelper.RemoveInvisibleCharas(UploadRange.Text, false).Length - 1;
            for (int i = (ArticleRange.Text.Length - 1); i >= 0; i--)
            {
                bool visible = false;
                // Example, for an upload text that RemoveInvisibleCharas leaves as "abc": article
                // "ab#c" gives 'c' visible, '#' hidden (it differs from 'b'), then 'b' and 'a'
                // visible.
                if (uploadIndex < UploadRange.Text.Length && uploadIndex >=0 && UploadRange.Text[uploadIndex] == ArticleRange.Text[i])
                {
                    visible = true;
                    uploadIndex--;
                }
                // Positions are absolute document offsets: the article index plus the article
                // start.
                Characters.Add(new CorrectionCharacter(ArticleRange.Text[i], visible, i + articleStart));
                
                
            }
            // Characters were added back to front, so reversing puts them in document order.
            Characters.Reverse();
            
        }

        /// <summary>
        /// PhoneticRange and Characters are left as they are.
        /// </summary>
        public override void RemoveCorrectionRange()
        {
            ArticleRange = null;
            UploadRange = null;
            FormatRange = null;
        }

        public override void ClearAll()
        {
            ArticleRange = null;
            UploadRange = null;
            FormatRange = null;
        }

        
        public override int[] SetCorrectionRange(int[] _article, int[] _upload)
        {
            // A slot stays 0 when its range is null or its array is not two long; for example
            // _article {3, 9} with an empty _upload returns {9, 0}.
            int[] ends = new int[2];
            if (articleRange != null && _article.Length == 2)
            {
                ArticleRange.Start = _article[0];
                ArticleRange.End = _article[1];
                ends[0] = ArticleRange.End;
            }
            if (uploadRange != null && _upload.Length == 2)
            {
                UploadRange.Start = _upload[0];
                UploadRange.End = _upload[1];

                ends[1] = UploadRange.End;
            }
            return ends;
        }

        #region 重新定位机制

        public override int[] Relocate(string upload, int offset)
        {
            return Relocate(upload, offset, "upload");
        }

        public int[] Relocate(string upload, int offset, string funcName = "upload")
        {
            // Matching ignores case, and any other name falls back to upload relocation.
            switch (funcName.ToLower())
            {
                case "upload":
                    return UploadRelocate(upload, offset);
                case "phonetic":
                    return PhoneticRelocate(upload, offset);
                default:
                    return UploadRelocate(upload, offset);
            }
        }
        public int[] UploadRelocate(string upload, int offset)
        {
            int[] location = new int[] { -1, -1 };
            try
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // An index into this string is the same index into visibleCharacter.
                List<CorrectionCharacter> visibleCharacter = Characters.Where(x => x.Visible).ToList();
                visibleCharacter.ForEach(x => builder.Append(x.C));
                string article = builder.ToString();

                // The offset counts visible characters. An offset past the end throws, which is
                // logged below, and -1, -1 is returned.
                int uploadIndex = article.IndexOf(upload, offset);
                if (uploadIndex > -1)
                {
                    // These are the neighbours of the match: the visible character just before and
                    // just after it, or else the first and last characters overall.
                    int positionBefore = (uploadIndex > 0) ? visibleCharacter[uploadIndex - 1].Position : Characters.First().Position;
                    int positionBegin = visibleCharacter[uploadIndex].Position;
                    int positionEnd = visibleCharacter[uploadIndex + upload.Length - 1].Position + 1;
                    int positionAfter = (uploadIndex + upload.Length - 1) < (article.Length - 1) ?
                                        visibleCharacter[uploadIndex + upload.Length].Position : Characters.Last().Position;

                    // A gap shows that hidden characters lie beside the match; for example
                    // positionBefore 10 with positionBegin 13 means two hidden characters sit
                    // between them.
                    if (positionBefore + 1 < positionBegin || positionEnd + 1 < positionAfter)
                    {
                        builder.Clear();
                        // 取出这一段范围内的全部字符（含不可见字符）
                        visibleCharacter = Characters.Where(x => x.Position >= positionBefore && x.Position <= positionAfter).ToList();
                        visibleCharacter.ForEach(x => builder.Append(x.C));
                        article = builder.ToString();

                        // Group 1 is the text in the inner parentheses after "EQ" and the \o
                        // switch, group 2 is the text after the comma, and the match ends at
                        // character U+0015.
                        string pattern = @"\n\s?EQ .*?\\o(?:\s?\\a[drl]{1})?\((?:.*)?\((.*)\),(.*)\)\u0015";


                        MatchCollection matchesExclude = Regex.Matches(article, pattern);
                        string uploadExclude = upload;
                        if (matchesExclude.Count > 0)
                        {
                            uploadExclude = string.Empty;
                            // Each upload character equal to the next field's base text is
                            // replaced by the whole field code, so the rebuilt string can be found
                            // in the raw text that includes hidden characters. Once every field is
                            // used, the rest are kept as they are.
                            for (int i = 0, j = 0; j < upload.Length; j++)
                            {
                                // Example: upload "ab" with one field whose group 2 is "a" gives
                                // the whole field text followed by "b".
                                if (i < matchesExclude.Count && matchesExclude[i].Groups[2].Value == upload[j].ToString())
                                {
                                    uploadExclude += matchesExclude[i].Value;
                                    i += 1;
                                }
                                else
                                {
                                    uploadExclude += upload[j].ToString();
                                }
                            }
                        }
                        // The search starts at the beginning of the widened window, not at the
                        // offset.
                        uploadIndex = article.IndexOf(uploadExclude);
                        // visibleCharacter now holds every character in the window, so indexes
                        // into the rebuilt article map straight to positions. When the rebuilt
                        // string is not there, the visible match found above stands.
                        if (uploadIndex > -1)
                        {
                            positionBegin = visibleCharacter[uploadIndex].Position;
                            positionEnd = visibleCharacter[uploadIndex + uploadExclude.Length - 1].Position + 1;
                        }
                    }
                    location[0] = positionBegin;
                    location[1] = positionEnd;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the result stays -1, -1.
                Serilog.Log.Error(e, e.Message);
            }
            return location;
        }

        public int[] PhoneticRelocate(string upload, int offset)
        {
            int[] location = new int[] { -1, -1 };
            
            try
            {
                //匹配到的原文就是标注音
                string phonetic = upload;
                // This index picks which occurrence of the string in the phonetic text is being
                // located.
                int phoneticIndex = this.phoneticRange.Text.IndexOf(upload, offset);
                /// 获取标注音内，所有原文内容片段的位置信息
                List<List<int>> position = StringHelper.ListSubStrings(this.phoneticRange.Text, upload);
                position.Sort((x, y) => x[0].CompareTo(y[0]));

                /// 去除前一个字符不是中文的片段
                for (int i = position.Count; --i >= 0;)
                {
                    var indexBefore = position[i][0] - 1;
                    // A match at index 0 or 1 is never dropped, because indexBefore must be above
                    // 0.
                    if (indexBefore > 0 && StringHelper.IsChinese(phoneticRange.Text[indexBefore].ToString()) != 1)
                    {
                        position.RemoveAt(i);
                    }
                }

                var current = position.Find(x => x[0] == phoneticIndex);
                // currentInd is this occurrence's rank among the kept matches; it is -1 when the
                // occurrence was dropped or not found.
                int currentInd = position.IndexOf(current);
                string before = phoneticIndex > 0 ? phoneticRange.Text[phoneticIndex - 1].ToString() : "";


                /// 定义正则表达式的格式
                string pattern = @"\n\s?EQ .*?\\o(?:\s?\\a[drl]{1})?\((?:.*)?\((\1)\),(.*)\)\u0015"
                                                                            .Replace(@"\1", Regex.Escape(phonetic));

                Regex regex = new Regex(pattern);
                MatchCollection matches = regex.Matches(ArticleRange.Text);
                // A field is needed for every kept occurrence up to this one; otherwise control
                // goes to the fallback.
                if (matches.Count > 0 && currentInd >= 0 && currentInd < matches.Count)
                {
                    int result = 0;
                    for (int i =0; i < matches.Count; i++)
                    {
                        Match match = matches[i];
                        string s = match.Value;
                        if (i < currentInd)
                        {
                            // Moving past each earlier field makes repeated identical field codes
                            // resolve to the right occurrence.
                            result = ArticleRange.Text.IndexOf(s, result) + s.Length;
                        }
                        else if (currentInd == i)
                        {
                            var indexBegin = ArticleRange.Text.IndexOf(s, result);
                            var indexEnd = indexBegin + s.Length - 1;
                            if (indexBegin >= 0)
                            {
                                // Indexes into Characters work here because it holds one entry per
                                // article character, in order.
                                location[0] = Characters[indexBegin].Position;
                                location[1] = Characters[indexEnd].Position + 1;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    // The phonetic index also counts readings and hidden characters that the
                    // visible text lacks, so the search starts at the same occurrence there.
                    int rank = StringHelper.ListSubStrings(phoneticRange.Text, upload).FindIndex(x => x[0] == phoneticIndex);
                    // The rank is counted over all occurrences, with no Chinese filter.
                    List<List<int>> visibleMatches = StringHelper.ListSubStrings(string.Concat(Characters.Where(x => x.Visible).Select(x => x.C)), upload);
                    // Example: rank 1 with visible matches starting at 2 and 9 searches from 9; a
                    // rank out of range searches from 0.
                    return UploadRelocate(upload, rank >= 0 && rank < visibleMatches.Count ? visibleMatches[rank][0] : 0);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return location;
        }
        #endregion
    }
}

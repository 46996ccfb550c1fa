/*
 * Keeps one category of custom words in step with the server for a bindable UI. It loads either
 * leader records or plain words into observable collections, sends add, edit, status and
 * batch-import requests, and tracks a select-all state. Most requests go through getHttpResults,
 * which form-posts the pairs plus the logged-in user's token fields and yields default on any
 * failure; the plain-word list comes from Service.GetWordList instead. The two Get methods block
 * on their request, while the rest are async; HandleWords (on success), AddWords and AddBatchWords
 * reload the list afterwards. Item change events drive IsSelectedAll, whose setter pushes the
 * selection back onto the items.
 */
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Util;

namespace Quadalor_Common.Models.CustomWords
{
    public class CustomWordTypeModel : NotifyBase
    {
        private bool isProcessing = false;
        /// <summary>
        /// Each public request method sets this true on entry and false when it finishes. It
        /// notifies only on an actual change.
        /// </summary>
        public bool IsProcessing { get => isProcessing; set { if (isProcessing != value) { isProcessing = value; NotifyPropertyChanged(); } } }

        public string Name { get; set; }
        public string Title { get; set; }
        public string WordReasonName { get; set; }
        public bool IsWordReasonNameNecessary { get; set; }
        public int MaxCharacterLength { get; set; } = 10;
        /// <summary>
        /// GetCustomWords branches on this value: Leader fills Leaders, and any other value fills
        /// CustomWords. GetPredefinedLeaderInfo sends it as word_type.
        /// </summary>
        public CustomizeWordTypes TypeId { get; set; }
        public string Description { get; set; }
        public string WaterMark { get; set; }
        private ObservableCollection<CustomWordModel> customWords;
        /// <summary>
        /// GetCustomWords replaces the whole collection on each load and leaves it empty for the
        /// Leader type.
        /// </summary>
        public ObservableCollection<CustomWordModel> CustomWords { get => customWords;set { if (customWords != value) { customWords = value; NotifyPropertyChanged(); } } }

        private ObservableCollection<LeaderModel> leaders;
        /// <summary>
        /// Replaced on each load and left empty for every type other than Leader.
        /// </summary>
        public ObservableCollection<LeaderModel> Leaders { get => leaders;set { if (leaders != value) { leaders = value; NotifyPropertyChanged(); } } }

        private LeadersData predefinedLeaderInfo;
        /// <summary>
        /// After GetPredefinedLeaderInfo runs, this is not null: a failed reply stores a new
        /// LeadersData instead.
        /// </summary>
        public LeadersData PredefinedLeaderInfo { get => predefinedLeaderInfo;set { if (predefinedLeaderInfo != value) { predefinedLeaderInfo = value; NotifyPropertyChanged(); } } }

        /// <summary>
        /// The three credential values are read from Service.LoginedUser at each call, since the
        /// word types come from the settings before anyone logs in.
        /// </summary>
        public string token => Service.LoginedUser?.Token;

        public string midu_user_id => Service.LoginedUser?.Id;

        /// <summary>
        /// Returns the same Token as token. Both are null, like midu_user_id, while nobody is
        /// logged in.
        /// </summary>
        public string midu_user_token => Service.LoginedUser?.Token;

        public CustomWordTypeModel()
        {
            
        }

        /// <summary>
        /// Runs on any property change of a loaded item, not only on IsSelected changes. Example:
        /// with three leaders all checked, unchecking one sets IsSelectedAll to false, and
        /// setWordsSelection then sees two of three selected and leaves those two checked. Checking
        /// that leader again makes three of three, which turns IsSelectedAll back on.
        /// </summary>
        private void CustomWord_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CustomWordModel word = sender as CustomWordModel;
            if (!word.IsSelected)
            {
                IsSelectedAll = false;
            }
            else
            {
                // A LeaderModel is counted against Leaders and anything else against CustomWords,
                // so the count uses the sender's own collection.
                IEnumerable<CustomWordModel> items = word is LeaderModel ? Leaders : CustomWords;
                List<CustomWordModel> select_words = items.Where(x => x.IsSelected).ToList();

                if (select_words.Count == items.Count())
                {
                    IsSelectedAll = true;
                }
            }
        }

        private bool isSelectedAll;
        /// <summary>
        /// The change guard stops recursion. setWordsSelection changes items, their events call
        /// this setter again with the same value, and the guard turns those calls into no-ops.
        /// </summary>
        public bool IsSelectedAll
        {
            get => isSelectedAll;
            set
            {
                if (value != isSelectedAll)
                {
                    isSelectedAll = value;
                    NotifyPropertyChanged(); 

                    setWordsSelection(value);
                }
            }
        }

        /// <summary>
        /// Checking sets every item of both collections to true. Unchecking clears a collection
        /// only when all of its items are selected, so a select-all turned off by one unchecked
        /// item leaves the rest alone. Both collections must already be set, as GetCustomWords
        /// does.
        /// </summary>
        private void setWordsSelection(bool isSelectedAll)
        {
            List<CustomWordModel> select_words = CustomWords.Where(x => x.IsSelected).ToList();

            bool uncheckAllWords = (select_words.Count == CustomWords.Count && isSelectedAll == false);
            bool checkAllWords = isSelectedAll == true;

            if (uncheckAllWords || checkAllWords)
            {
                CustomWords.ToList().ForEach(x => x.IsSelected = isSelectedAll);
            }

            List<LeaderModel> select_leaders = Leaders.Where(x => x.IsSelected).ToList();

            bool uncheckAllLeaders = (select_leaders.Count == Leaders.Count && isSelectedAll == false);
            bool checkAllLeaders = isSelectedAll == true;

            if (uncheckAllLeaders || checkAllLeaders)
            {
                Leaders.ToList().ForEach(x => x.IsSelected = isSelectedAll);
            }
        }


        /// <summary>
        /// Blocks the calling thread on .Result until the reply arrives. Afterwards both
        /// collections are non-null, the one that does not match the type is empty, and select-all
        /// is off.
        /// </summary>
        public void GetCustomWords()
        {
            IsProcessing = true;
            if (TypeId == CustomizeWordTypes.Leader)
            {
                var url = Service.GetUrl("customWord.getLeaders");

                // Asks for page 1 with a totalPage of 100000. Only this one page is read, so it
                // forms the whole leader list.
                LeaderRespondModel result = getHttpResults<LeaderRespondModel>(new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("token",  token),
                    new KeyValuePair<string, string>("word_type",  Converter.EnumToIntString(TypeId)),
                    new KeyValuePair<string, string>("page",  "1"),
                    new KeyValuePair<string, string>("totalPage",  "100000"),
                    new KeyValuePair<string, string>("midu_user_id",  midu_user_id),
                    new KeyValuePair<string, string>("midu_user_token",  midu_user_token),
                }, url).Result;

                // A null reply, which getHttpResults gives on any failure, or a missing list
                // leaves an empty collection rather than null.
                if (result != null && result.data != null && result.data.list != null)
                {
                    Leaders = new ObservableCollection<LeaderModel>(result.data.list.ToList());
                }
                else
                {
                    Leaders = new ObservableCollection<LeaderModel>();
                }

                Leaders.ToList().ForEach(leader =>
                {
                    leader.PropertyChanged += CustomWord_PropertyChanged;
                    // Gives each leader a back-reference to the type model that loaded it.
                    leader.customWordType = this;
                });

                CustomWords = new ObservableCollection<CustomWordModel>();
            }
            else
            {
                // Both collections are reset before the request so they stay non-null even when it
                // returns nothing.
                Leaders = new ObservableCollection<LeaderModel>();
                CustomWords = new ObservableCollection<CustomWordModel>();
                CustomWordListResult customWordsResult = Service.GetWordList(TypeId, "",null).Result;
                if (customWordsResult != null && customWordsResult.data?.list != null) CustomWords = new ObservableCollection<CustomWordModel>(customWordsResult.data.list);
                CustomWords.ToList().ForEach(customWord => customWord.PropertyChanged += CustomWord_PropertyChanged);
            }

            // If select-all was on, the setter runs setWordsSelection(false), which clears the new
            // items only if all of them arrived selected.
            IsSelectedAll = false;
            IsProcessing = false;
        }


        /// <summary>
        /// Uses the same parameters as the leader list but the getLeaderSelections endpoint, blocks
        /// on .Result, then turns select-all off.
        /// </summary>
        public void GetPredefinedLeaderInfo()
        {
            IsProcessing = true;

            var url = Service.GetUrl("customWord.getLeaderSelections");

            LeaderInfoResondModel result = getHttpResults<LeaderInfoResondModel>(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("token",  token),
                new KeyValuePair<string, string>("word_type",  Converter.EnumToIntString(TypeId)),
                new KeyValuePair<string, string>("page",  "1"),
                new KeyValuePair<string, string>("totalPage",  "100000"),
                new KeyValuePair<string, string>("midu_user_id",  midu_user_id),
                new KeyValuePair<string, string>("midu_user_token",  midu_user_token),
            }, url).Result;
            
            if (result != null && result.data != null )
            {
                PredefinedLeaderInfo = result.data;
            }
            else
            {
                PredefinedLeaderInfo = new LeadersData();
            }

            IsSelectedAll = false;
            IsProcessing = false;
        }


        /// <summary>
        /// WordIDs is passed as given in detection_lexicon_ids. Only a reply whose IsSuccess() is
        /// true triggers the blocking GetCustomWords reload. A failed request returns an empty
        /// CustomWordListResult rather than null.
        /// </summary>
        public async System.Threading.Tasks.Task<CustomWordListResult> HandleWords(int HandleTYpe, int Status, string WordIDs)
        {
            IsProcessing = true;

            var url = Service.GetUrl("customWord.handleWord");

            CustomWordListResult customWordsResult = await getHttpResults<CustomWordListResult>(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("token",  token),
                new KeyValuePair<string, string>("handle_type",  HandleTYpe.ToString()),
                new KeyValuePair<string, string>("status",  Status.ToString()),
                new KeyValuePair<string, string>("detection_lexicon_ids",  WordIDs),
                new KeyValuePair<string, string>("midu_user_id",  midu_user_id),
                new KeyValuePair<string, string>("midu_user_token",  midu_user_token),
            }, url);

            if (customWordsResult != null && customWordsResult.IsSuccess())
            {
                GetCustomWords();
            }

            IsProcessing = false;
            return customWordsResult ?? new CustomWordListResult();

        }


        public async System.Threading.Tasks.Task<CustomWordListResult> EditWords(CustomWordModel Word)
        {
            IsProcessing = true;

            List<KeyValuePair<string, string>> keyValues = Word.AsKeyValuePairs(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            keyValues.Add(new KeyValuePair<string, string>("token", token));
            keyValues.Add(new KeyValuePair<string, string>("midu_user_id", midu_user_id));
            keyValues.Add(new KeyValuePair<string, string>("midu_user_token", midu_user_token));

            // The endpoint follows the word's own word_type, not TypeId: Sortfunction saves a
            // leader sort, Leader saves a leader, and anything else saves a word. No reload
            // follows, so the lists keep their old items until GetCustomWords runs.
            var url = Word.word_type == CustomizeWordTypes.Sortfunction ? Service.GetUrl("customWord.saveLeaderSort") :
                Word.word_type == CustomizeWordTypes.Leader ? Service.GetUrl("customWord.saveLeader") :
                Service.GetUrl("customWord.saveWord");

            CustomWordListResult customWordsResult = await getHttpResults<CustomWordListResult>(keyValues, url);

            IsProcessing = false;
            return customWordsResult ?? new CustomWordListResult();
        }



        public async System.Threading.Tasks.Task<CustomWordListResult> AddWord(CustomWordModel Word)
        {
            IsProcessing = true;

            List<KeyValuePair<string, string>> keyValues = Word.AsKeyValuePairs(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            keyValues.Add(new KeyValuePair<string, string>("token", token));

            // When an administrative_type pair exists, its value is replaced at the same index
            // with Converter.EnumToIntString of the leader's administrative_type. The cast assumes
            // that only a LeaderModel produces this field.
            int GovernmentTypeIndex = keyValues.FindIndex(x => x.Key == "administrative_type");
            if (GovernmentTypeIndex >= 0)
            {
                LeaderModel leaderModel = Word as LeaderModel;
                keyValues[GovernmentTypeIndex] = new KeyValuePair<string, string>
                (
                    "administrative_type",
                    Converter.EnumToIntString(leaderModel.administrative_type)
                );
            }

            keyValues.Add(new KeyValuePair<string, string>("midu_user_id", midu_user_id));
            keyValues.Add(new KeyValuePair<string, string>("midu_user_token", midu_user_token));

            // Sortfunction uses the same saveLeaderSort endpoint as in EditWords, Leader uses
            // addLeader, and anything else uses addWord.
            var url = Word.word_type == CustomizeWordTypes.Sortfunction ? Service.GetUrl("customWord.saveLeaderSort") :
                Word.word_type == CustomizeWordTypes.Leader ? Service.GetUrl("customWord.addLeader") :
                Service.GetUrl("customWord.addWord");

            CustomWordListResult customWordsResult = await getHttpResults<CustomWordListResult>(keyValues, url);

            IsProcessing = false;
            return customWordsResult ?? new CustomWordListResult();
        }


        public async System.Threading.Tasks.Task<BatchAddWordsResult> AddWords(string WordsJsonStr, CustomWordTypeModel WordType)
        {
            IsProcessing = true;

            // The endpoint and field name follow WordType.TypeId, not this instance's TypeId.
            // Leaders send the JSON as batch, other types send it as json_str, and neither sends
            // word_type.
            var url = WordType.TypeId == CustomizeWordTypes.Leader ? Service.GetUrl("customWord.addBatchLeader") : 
                Service.GetUrl("customWord.addBatchWord");

            List<KeyValuePair<string, string>> contentPram = WordType.TypeId != CustomizeWordTypes.Leader ?
                new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("token", token),
                    new KeyValuePair<string, string>("json_str", WordsJsonStr),
                    new KeyValuePair<string, string>("midu_user_id", midu_user_id),
                    new KeyValuePair<string, string>("midu_user_token", midu_user_token)
                }
                :
                new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("token", token),
                    new KeyValuePair<string, string>("batch", WordsJsonStr),
                    new KeyValuePair<string, string>("midu_user_id", midu_user_id),
                    new KeyValuePair<string, string>("midu_user_token", midu_user_token)
                };

            BatchAddWordsResult customWordsResult = await getHttpResults<BatchAddWordsResult>(contentPram, url);

            // The reload runs whatever the reply was. It reloads this instance using its own
            // TypeId, which may differ from WordType's.
            GetCustomWords();
            IsProcessing = false;
            return customWordsResult ?? new BatchAddWordsResult();
        }


        /// <summary>
        /// Batch import of an Excel file: its content goes base64 in the "file" field to the same
        /// APIs as AddWords, and the server reads the words from its rows.
        /// </summary>
        public async System.Threading.Tasks.Task<BatchAddWordsResult> AddBatchWords(System.IO.Stream Excel, CustomWordTypeModel WordType)
        {
            IsProcessing = true;

            var content = new System.IO.MemoryStream();
            // Takes ownership of Excel: the using block disposes it after the copy, so the caller
            // must not reuse the stream.
            using (Excel)
            {
                Excel.CopyTo(content);
            }
            var url = WordType.TypeId == CustomizeWordTypes.Leader ? Service.GetUrl("customWord.addBatchLeader") :
                Service.GetUrl("customWord.addBatchWord");

            // The whole file is buffered and sent as base64, which grows it by a third: a 3 MB
            // workbook becomes a 4 MB field. Unlike AddWords, this request also carries word_type.
            BatchAddWordsResult customWordsResult = await getHttpResults<BatchAddWordsResult>(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("token", token),
                new KeyValuePair<string, string>("word_type", Converter.EnumToIntString(WordType.TypeId)),
                new KeyValuePair<string, string>("file", Convert.ToBase64String(content.ToArray())),
                new KeyValuePair<string, string>("midu_user_id", midu_user_id),
                new KeyValuePair<string, string>("midu_user_token", midu_user_token)
            }, url);

            GetCustomWords();
            IsProcessing = false;
            return customWordsResult ?? new BatchAddWordsResult();
        }


        /// <summary>
        /// Uses a new HttpClient per call and returns the deserialized body only for a 200 OK
        /// reply. Any other status, a null response or any exception, including one from
        /// deserialization, yields default(T), so callers check for null or fall back with ??. With
        /// IsPost false, only URL is used and RequestParams is not sent.
        /// </summary>
        private async System.Threading.Tasks.Task<T> getHttpResults<T>(List<KeyValuePair<string, string>> RequestParams, string URL, bool IsPost = true)
        {
            System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();

            try
            {
                System.Net.Http.FormUrlEncodedContent content = new System.Net.Http.FormUrlEncodedContent(RequestParams);

                //发送请求
                System.Net.Http.HttpResponseMessage response = IsPost ? await System.Threading.Tasks.Task.Run(() => httpClient.PostAsync(URL, content))
                    :
                    await System.Threading.Tasks.Task.Run(() => httpClient.GetAsync(URL));

                if (response != null)
                {
                    Log.Information(response.StatusCode.ToString());
                }

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    //请求成功，读取响应内容
                    Log.Information("接口请求成功：");
                    string respondResult = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(respondResult);
                }
            }
            catch (Exception ex)
            {
            }
            return default;
        }
    }
}

/*
 * Builds the fixed list of custom word types shown on the thesaurus page and selects the first
 * one. Initialize, run by the constructor, fills the list and starts loading predefined leader
 * information for the leader-duty type on a background task. It then loads the words of the
 * selected type and wires ChangeWordTypeCommand to its handler. Host and Control hold the window
 * and view for other code to reach.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Customize;

namespace TortaZa.ViewModels.Presentations.Page.Customize
{
    public class CustomThesaurusViewModel : NotifyBase
    {

        /// <summary>
        /// Host and Control are plain references with no change notification, and nothing in this
        /// class assigns them.
        /// </summary>
        private MainWindowV00 host;

        public MainWindowV00 Host
        {
            get { return host; }
            set { host = value; }
        }

        private CustomThesaurusView control;

        public CustomThesaurusView Control
        {
            get { return control; }
            set { control = value; }
        }

        /// <summary>
        /// Created at field initialization so Initialize can attach its action without a null
        /// check.
        /// </summary>
        private CommandBase<string> changeWordTypeCommand = new CommandBase<string>();

        public CommandBase<string> ChangeWordTypeCommand
        {
            get { return changeWordTypeCommand; }
            set { changeWordTypeCommand = value; }
        }
        private ObservableCollection<CustomWordTypeModel> customWordTypeList;

        public ObservableCollection<CustomWordTypeModel> CustomWordTypeList
        {
            get { return customWordTypeList; }
            set { customWordTypeList = value; NotifyPropertyChanged("CustomWordTypeList"); }
        }
        private CustomWordTypeModel selectedCustomWordType;

        public CustomWordTypeModel SelectedCustomWordType
        {
            get { return selectedCustomWordType; }
            // Notifies on every assignment, even when the same value is assigned again.
            set { selectedCustomWordType = value; NotifyPropertyChanged("SelectedCustomWordType"); }
        }

        public CustomThesaurusViewModel()
        {
            Initialize();
        }
        public void Initialize()
        {
            // Kept in a local so the background load below works on the same instance that sits in
            // the list.
            CustomWordTypeModel leaderModel = new CustomWordTypeModel // 领导人职务
            {
                TypeId = CustomizeWordTypes.领导人职务,
                Name = "领导人职务",
                Description = "录入领导人姓名和职务相关信息，程序会检测该领导人姓名和职务是否书写正确，如有错误会高亮显示并给予纠正"
            };
            // Assigning the field directly skips the change notification, so a view sees the list
            // only if it reads CustomWordTypeList after this runs. List order is display order,
            // and the first entry becomes the initial selection.
            customWordTypeList = new ObservableCollection<CustomWordTypeModel>
            {
                new CustomWordTypeModel // 禁用词
                {
                    // WordReasonName labels the second input for a type. IsWordReasonNameNecessary
                    // marks whether that input must be filled, and here it is true only for 错词 and
                    // 领导人排序.
                    TypeId = CustomizeWordTypes.禁用词,
                    Name = "禁用词",
                    WordReasonName = "禁用原因",
                    IsWordReasonNameNecessary = false,
                    Description = "禁用词是指在文稿中不允许使用的词语，如设置“村官”为禁用词，当文稿中出现该词时，程序会高亮显示"
                },
                new CustomWordTypeModel // 敏感词
                {
                    TypeId = CustomizeWordTypes.敏感词,
                    Name = "敏感词",
                    WordReasonName = "敏感类型",
                    IsWordReasonNameNecessary = false,
                    Description = "敏感词是指文稿中需要谨慎使用的词语，如设置“残疾人”为敏感词时，当文稿中出现该词时，程序会高亮显示"
                },
                new CustomWordTypeModel // 正词
                {
                    TypeId = CustomizeWordTypes.正词,
                    Name = "正词",
                    Description = "正词是指文稿中不应该被判断为错误的词语，如设置“蜀黍”为正词时，当文稿中出现该词时，程序不会高亮显示"
                },
                new CustomWordTypeModel // 错词
                {
                    TypeId = CustomizeWordTypes.错词,
                    Name = "错词",
                    WordReasonName= "正词",
                    IsWordReasonNameNecessary=true,
                    Description = "错词是指文稿中容易被混淆使用的词语，如设置“环保督查”为错词，“环保督察”为其正词，当文稿中出现该词时，程序会高亮显示，并建议替换为“环保督察”"
                },
                new CustomWordTypeModel // 重点词
                {
                    TypeId = CustomizeWordTypes.重点词,
                    Name = "重点词",                    
                    MaxCharacterLength = 30,
                    Description = "重点词是指文稿中需要重点检测的词语，程序会自动严格检测该词语的变体，当文稿中出现该词时，程序会高亮显示"
                    ,WaterMark= "请输入4-30字的中文词语或中文标点符号，不含特殊符号"
                },
                leaderModel,
                new CustomWordTypeModel // 领导人排序
                {
                    TypeId = CustomizeWordTypes.领导人排序,
                    WordReasonName="领导人排序",
                    IsWordReasonNameNecessary=true,
                    Name = "领导人排序",
                    Description = "按照顺序录入领导人姓名，并用顿号隔开，程序在检测时将会检测报道顺序是否正确，并高亮显示"
                },
                
            };
            // This task is not awaited, so the predefined leader data loads in the background
            // while setup continues, and an exception there is not observed by this method.
            Task.Run(() => leaderModel.GetPredefinedLeaderInfo());
            // First() needs a non-empty list, which the literal above guarantees; it selects 禁用词.
            this.SelectedCustomWordType = this.customWordTypeList.First();
            // Only the selected type's words are loaded here; the other types load nothing at this
            // point.
            this.SelectedCustomWordType.GetCustomWords();
            // Routes the command's string parameter to DoChangeWordType.
            this.ChangeWordTypeCommand.CommandAction = new Action<string>(DoChangeWordType);

        }

        private void DoChangeWordType(string wordTypeName)
        {
        }
    }
}

/*
 * Picks the template for a LeaderModel by its administrative_type, so central and local government
 * items each get their own template when it is set. A null item, an item of another type, any
 * other level, or a missing template all give null.
 */
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;

namespace IxtaTor.DataTemplateSelectors
{
    /// <summary>
    /// 政府等级 生成的模板为中央政府 或地方政府模板 根据设置
    /// </summary>
    public class GovernmentLevelDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CentralGovernmentTemplate { get; set; }
        public DataTemplate LocalGovernmentTemplate { get; set; } 
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;

            var leader = item as LeaderModel;
            if (leader != null)
            {
                // break leads to the shared null return below, so an unset template never falls
                // through to the other level's template.
                switch (leader.administrative_type)
                {
                    case GovernmentLevel.CentralGovernment :
                    
                        if (CentralGovernmentTemplate != null)
                        {
                            return CentralGovernmentTemplate;
                        }
                        break;
                    case GovernmentLevel.LocalGovernment :
                        if(LocalGovernmentTemplate != null)
                        {
                            return LocalGovernmentTemplate;
                        }
                        break;
                    default:
                        break;
                }

            }

            return null;
        }
    }
}

/*
 * Two selectors for lists of CorrectionTypeModel items. ListTemplateSelector picks between two
 * templates set from markup by whether the item's SelfId is positive. NodeTypeSelector maps the
 * item's NodeType to one of five styles. Items of any other type get the base class's choice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using IxtaTor.Models.CustomizeWord;

namespace IxtaTor.DataTemplateSelectors.ChooseCorrectionTypeView
{
    public class ListTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Template for items with a positive SelfId.
        /// </summary>
        public DataTemplate Normal { get; set; }
        /// <summary>
        /// Template for items whose SelfId is 0 or less.
        /// </summary>
        public DataTemplate TheOther { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Console.WriteLine(item);
            var correctionType = item as CorrectionTypeModel;
            if (correctionType != null)
            {
                return correctionType.SelfId > 0 ? Normal: TheOther;
            }
            return base.SelectTemplate(item, container);
        }
    }

    /// <summary>
    /// 问卷跳题逻辑关键点 class 根据nodetype设置不同的style
    /// </summary>
    public class NodeTypeSelector : StyleSelector
    {
        /// <summary>
        /// These five styles are set from markup. Any one left unset is null and is returned as
        /// null.
        /// </summary>
        public Style Radio { get; set; }
        public Style CustomRadio { get; set; }
        public Style Multiple { get; set; }
        public Style Other { get; set; }
        public Style Title { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var correctionType = item as CorrectionTypeModel;
            if(correctionType != null)
            {
                // Radio, Multiple, CustomRadio and Title each have their own style. Every other
                // node type falls back to Other.
                switch (correctionType.NodeType)
                {
                    case Quadalor_Common.Definitions.OptionNodeType.Radio:
                        return Radio;
                    case Quadalor_Common.Definitions.OptionNodeType.Multiple:
                        return Multiple;
                    case Quadalor_Common.Definitions.OptionNodeType.CustomRadio:
                        return this.CustomRadio;
                    case Quadalor_Common.Definitions.OptionNodeType.Title:
                        return this.Title;
                    default:
                        return Other;
                }
            }
            return base.SelectStyle(item, container);
        }
    }
}

/*
 * Drives a custom-word editing view from a CustomWordTypeModel in a multi-binding, returning a
 * Visibility, a label or a collection depending on the parameter string. Only the first bound
 * value is read. The parameter selects one of several branches, matched exactly and
 * case-sensitively; any other non-null string falls back to showing content only when
 * WordReasonName is non-empty.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;

namespace IxtaTor.Converters
{
    public class InputNessaryConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type check lets null, subclasses and any other object pass through
            // unchanged; values must hold at least one element, since a null or empty array throws
            // before this test.
            if (values[0] == null || values[0].GetType() != typeof(CustomWordTypeModel))
            {
                return values[0];
            }

            // Only a null parameter reaches this branch; through ConverterDispatcher without a
            // comma the parameter becomes an empty string and lands in the final else instead.
            if (parameter == null)
            {
                return ((CustomWordTypeModel)values[0]).IsWordReasonNameNecessary
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            else if (parameter.ToString() == "leaderSort")
            {
                // Row-leader and main-leader types get fixed header labels; every other type shows
                // its own Name.
                return (((CustomWordTypeModel)values[0]).TypeId) == CustomizeWordTypes.RowLeader
                    ? "规则名称"
                    : ((CustomWordTypeModel)values[0]).TypeId == CustomizeWordTypes.MainLeader
                        ? "领导人"
                        : ((CustomWordTypeModel)values[0]).Name;
            }
            else if (parameter.ToString() == "leaderSortStar")
            {
                return (((CustomWordTypeModel)values[0]).TypeId) == CustomizeWordTypes.RowLeader
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            else if(parameter.ToString() == "leaderSortRuleColumn")
            {
                Visibility visibility = Visibility.Visible;
                // Visible by default; the three leader-like types listed below hide the rule
                // column.
                switch (((CustomWordTypeModel)values[0]).TypeId)
                {
                    case CustomizeWordTypes.RuleRowLeader:
                    case CustomizeWordTypes.RuleTableLeader:
                    case CustomizeWordTypes.MainLeader:
                        visibility = Visibility.Collapsed;
                        break;
                }
                return visibility;
            }
            else if (parameter.ToString() == "leaderInfoColumn")
            {
                return (((CustomWordTypeModel)values[0]).TypeId) == CustomizeWordTypes.MainLeader
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            else if (parameter.ToString() == "dataGridSource")
            {
                // Main-leader types list their Leaders and all others their CustomWords, so a grid
                // bound here switches its item source with the type.
                if (((CustomWordTypeModel)values[0]).TypeId == CustomizeWordTypes.MainLeader)
                {
                    return ((CustomWordTypeModel)values[0]).Leaders;
                }
                else
                { 
                    return ((CustomWordTypeModel)values[0]).CustomWords;
                }
            }
            else if (parameter.ToString() == "leaderEdit")
            {
                // The main-leader type gets a fixed edit label; every other type reuses its own
                // Name.
                return (((CustomWordTypeModel)values[0]).TypeId) == CustomizeWordTypes.MainLeader ? "领导人姓名" : ((CustomWordTypeModel)values[0]).Name;
            }
            else
            {
                return string.IsNullOrEmpty(((CustomWordTypeModel)values[0]).WordReasonName)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Serves as one multi-binding converter for a leader-info editor and picks its output by the
 * string in the converter parameter. Inputs are found among the bound values by type, not by
 * position, and the first of each type is used. A missing bool therefore reads as false, which
 * selects the city side. Most branches narrow predefined lists held on the custom word type:
 * mechanisms and addresses by parent id for cascading selectors, posts by administrative type, and
 * the grid source by word type. ConvertBack mirrors only the two admin-type branches, turning a
 * checked state into a LeaderModel. A null parameter or a missing required input returns the
 * values array unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.CustomWords;

namespace IxtaTor.Converters
{
    public class LeaderInfoConverter  : IMultiValueConverter
    {
        /// <summary>
        /// Holds the model that the adminTypeCenter or adminTypeCity branch last evaluated.
        /// </summary>
        private LeaderModel leaderModel;
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                // Null or empty input is passed back as it is.
                return values;
            }

            if (parameter != null)
            {
                if (parameter.ToString().Equals("cityMechanism"))
                {
                    var customWordType = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    var selectedCityMechanism= values.OfType<MechanismModel>().FirstOrDefault();
                    var isMechanismCenterChecked = values.OfType<bool>().FirstOrDefault();
                    if (customWordType == null || selectedCityMechanism == null)
                    {
                        return values;
                    }

                    // Starts from the level-two list. Only a selected level of 2 moves to level
                    // three, and any other level keeps level two. Example: a selected mechanism at
                    // level 1 with detection_organ_id 7 yields the level-two entries whose p_id is
                    // 7.
                    var mechanisms = isMechanismCenterChecked ? customWordType.PredefinedLeaderInfo.mechanism.center.level_two : customWordType.PredefinedLeaderInfo.mechanism.city.level_two;
                    switch (selectedCityMechanism.level)
                    {
                        case 2:
                            mechanisms = isMechanismCenterChecked ? customWordType.PredefinedLeaderInfo.mechanism.center.level_three : customWordType.PredefinedLeaderInfo.mechanism.city.level_three;
                            break;
                    }

                    return mechanisms.Where(x=>x.p_id== selectedCityMechanism.detection_organ_id).ToList();
                }

                if (parameter.ToString().Equals("mechanismLevel"))
                {
                    var customWordType = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    var isMechanismCenterChecked = values.OfType<bool>().FirstOrDefault();
                    if (customWordType == null)
                    {
                        return values;
                    }

                    // Top-level mechanisms have no parent, so the whole level-one list for the
                    // center or city side is returned.
                    return isMechanismCenterChecked ? customWordType.PredefinedLeaderInfo.mechanism.center.level_one : customWordType.PredefinedLeaderInfo.mechanism.city.level_one;
                }

                if (parameter.ToString().Equals("cityVisibility"))
                {
                    var isMechanismCenterChecked = values.OfType<bool>().FirstOrDefault();
                    // Hides city-only controls while the center option is checked.
                    return isMechanismCenterChecked ? Visibility.Collapsed : Visibility.Visible;
                }

                if (parameter.ToString().Equals("postInfo"))
                {
                    var customWordType = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    var isMechanismCenterChecked = values.OfType<bool>().FirstOrDefault();
                    if (customWordType == null)
                    {
                        return values;
                    }
                    var posts = customWordType.PredefinedLeaderInfo.post;
                    var postsGroup = posts.GroupBy(x => x.administrative_type);
                    // Administrative type 1 is read as the center side and 2 as the city side,
                    // following the checked state.
                    return posts.Where(x => x.administrative_type == (isMechanismCenterChecked ? 1 : 2)).ToList();
                }

                if (parameter.ToString().Equals("strArray"))
                {
                    IEnumerable<string> strArray = values.OfType<string[]>().FirstOrDefault();
                    var isMechanismCenterChecked = values.OfType<bool>().FirstOrDefault();
                    if (strArray == null)
                    {
                        return values;
                    }

                    // Null and empty entries are dropped before joining, so {"a", "", "b"} becomes
                    // "a|b" with no doubled separator.
                    strArray = strArray.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    return string.Join("|", strArray);
                }

                if (parameter.ToString().Equals("adminTypeCenter"))
                {
                    var leaderModel = values.OfType<LeaderModel>().FirstOrDefault();
                    var customWordType = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    // When no LeaderModel is bound, a new one carrying the bound word type is
                    // used, and its administrative_type decides the result.
                    this.leaderModel = leaderModel ?? new LeaderModel { customWordType = customWordType };
                    return this.leaderModel.administrative_type == GovernmentLevel.Central ? true : false;
                }

                if (parameter.ToString().Equals("adminTypeCity"))
                {
                    var customWordType = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    var leaderModel = values.OfType<LeaderModel>().FirstOrDefault();
                    if (leaderModel == null)
                    {
                        leaderModel = new LeaderModel { customWordType = customWordType };
                    }

                    this.leaderModel = leaderModel;
                    // The inverse of adminTypeCenter: any level other than Central counts as city.
                    return leaderModel.administrative_type == GovernmentLevel.Central ? false : true;
                }

                if (parameter.ToString().Equals("dataGridSource"))
                {
                    ObservableCollection<LeaderModel> leaderModels = values.OfType<ObservableCollection<LeaderModel>>().FirstOrDefault();
                    ObservableCollection<CustomWordModel> customWordModels = values.OfType<ObservableCollection<CustomWordModel>>().FirstOrDefault();
                    CustomWordTypeModel customWordTypeModel = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                    if (customWordTypeModel == null)
                    {
                        return values;
                    }
                    // Leader-type words show the Leaders collection, and every other type shows
                    // the generic CustomWords.
                    if (customWordTypeModel.TypeId == CustomizeWordTypes.Leader)
                    {
                        return customWordTypeModel.Leaders;
                    }
                    else
                    {
                        return customWordTypeModel.CustomWords;
                    }
                }

                // Any other non-null parameter falls through to the address cascade, which needs
                // both a word type and a selected address.
                var wordTypeModel = values.OfType<CustomWordTypeModel>().FirstOrDefault();
                var selectedAddr= values.OfType<AddressData>().FirstOrDefault();
                if (wordTypeModel == null || selectedAddr == null)
                {
                    return values;
                }

                var zones = wordTypeModel.PredefinedLeaderInfo.address.level_two;
                // Each selected level picks the list one level below it: 2 gives three, 3 gives
                // four, 4 gives five, and any other level, such as 1, gives level two. Example: a
                // level-3 address with id 12 returns the level-four zones whose pid equals 12.
                switch (selectedAddr.level)
                {
                    case 2:
                        zones = wordTypeModel.PredefinedLeaderInfo.address.level_three;
                        break;
                    case 3:
                        zones = wordTypeModel.PredefinedLeaderInfo.address.level_four;
                        break;
                    case 4:
                        zones = wordTypeModel.PredefinedLeaderInfo.address.level_five;
                        break;
                }
                return zones.Where(x => x.pid.Equals(selectedAddr.id)).ToList();
            }

            // With no parameter, no conversion is made.
            return values;
        }

        /// <summary>
        /// Rebuilds only the administrative type, from a boxed bool, into a new LeaderModel and
        /// returns it as the single element for the first bound source. The value must be a bool or
        /// the cast throws. Other parameters return null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            Type[] types = targetTypes;
            LeaderModel leaderModel = new LeaderModel();

            if (parameter != null && parameter.ToString().Equals("adminTypeCenter"))
            {
                // A checked center gives Central, and an unchecked one gives City.
                leaderModel.administrative_type = (bool)value ? GovernmentLevel.Central : GovernmentLevel.City;
                return new object[] { leaderModel };
            }

            if (parameter != null && parameter.ToString().Equals("adminTypeCity"))
            {
                // A checked city gives City and an unchecked one gives Central, the mirror of the
                // branch above.
                leaderModel.administrative_type = (bool)value ? GovernmentLevel.City : GovernmentLevel.Central;
                return new object[] { leaderModel };
            }

            return null;
        }
    }
}

/*
 * Keeps a placeholder text per combo box through an attached string property, storing each value
 * in a static dictionary shared by every control and keyed by the control's Name. A combo box with
 * no name is given a generated one first. While its text is empty, the placeholder is copied into
 * Tag. The text-changed handler looks that same dictionary up by the text box's Name and switches
 * Tag between the placeholder and an empty string as text comes and goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxtaTor.Models.Controls
{
    public class ComboBoxHelper
    {

        /// <summary>
        /// 记录下标对应的placeHolder的值
        /// </summary>
        private static Dictionary<string, string> placeHolderContent = new Dictionary<string, string>();



        /// <summary>
        /// WPF does not run the change callback for the default value, so a control that never sets
        /// PlaceHolder gets no dictionary entry and no generated name.
        /// </summary>
        public static readonly DependencyProperty PlaceHolderProperty =
    DependencyProperty.RegisterAttached("PlaceHolder", typeof(string), typeof(ComboBoxHelper)
        , new FrameworkPropertyMetadata("请填写内容", OnPlaceHolderChanged));
        public static string GetPlaceHolder(DependencyObject obj)
        {
            return (string)obj.GetValue(PlaceHolderProperty);
        }

        public static void SetPlaceHolder(DependencyObject obj, string value)
        {
            obj.SetValue(PlaceHolderProperty, value);
        }


        public static void OnPlaceHolderChanged(DependencyObject obj,
    DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = obj as ComboBox;

            //placeHolder值不为空时
            if (!string.IsNullOrEmpty(e.NewValue?.ToString()))
            {
                //没有名称时生成一个不重复的名称，作为字典的键
                if (string.IsNullOrEmpty(comboBox.Name))
                {
                    // Only dictionary keys are checked: with "combobox1" and "combobox2" already
                    // stored, ind climbs to 3 and the control is named "combobox3".
                    int ind = 1;
                    while (placeHolderContent.Keys.Contains("combobox" + ind.ToString()))
                    {
                        ind++;
                    }
                    comboBox.Name = "combobox" + ind.ToString();
                }
                placeHolderContent[comboBox.Name] = e.NewValue.ToString();
                // Tag is set only when the box is empty at the moment the placeholder changes;
                // text typed later is handled by the text-changed handler.
                if (string.IsNullOrEmpty(comboBox.Text))
                    comboBox.Tag = placeHolderContent[comboBox.Name];
            }
        }

        /// <summary>
        /// 没输入的时候显示PlaceHolder,输入了的时候显示内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void TextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.TextChanged -= TextBox_TextChanged;
            // The indexer throws KeyNotFoundException unless this text box's Name was stored by
            // the property callback.
            textBox.Tag = string.IsNullOrEmpty(textBox.Text) ? placeHolderContent[textBox.Name] : "";
            // 修改期间解除事件绑定，避免重复触发
            textBox.TextChanged += TextBox_TextChanged;
        }

    }
}

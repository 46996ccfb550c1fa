/*
 * Supplies an attached IsEnable flag that passes its value to a UsableAdorner on the element, plus
 * static visual-tree searches. GetParentFrameWorkElement walks upward through
 * VisualTreeHelper.GetParent until it meets a T. GetVisualChildren and GetVisualChild walk
 * downward depth-first and return the first T, or, when a name is given, the first T whose Name
 * matches. GetVisualChildren also steps into a Popup's Child, which GetVisualChild does not. The
 * class keeps no state of its own.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using static IxtaTor.Adorners.UsableAdorner;
using IxtaTor.Adorners;

namespace IxtaTor.Models.Controls
{
    public class ControlHelper
    {
        #region 异常状态提示
        /// <summary>
        /// Attached flag that shows a UsableAdorner on the element; it needs an AdornerDecorator
        /// above the element when it changes.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.RegisterAttached("IsEnable", typeof(bool), typeof(ControlHelper),
            new PropertyMetadata(true, IsEnablePropertyChanged));
        public static bool GetIsEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnableProperty);
        }

        public static void SetIsEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnableProperty, value);
        }
        private static void IsEnablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            // Any other DependencyObject still stores the value but gets no adorner, because only
            // a UIElement can carry one.
            if (element != null)
            {
                // The adorner is fetched or created first and then given the new value; the cast
                // means the adorner returned for typeof(UsableAdorner) must be of that type.
                UsableAdorner usableAdorner = (UsableAdorner)element.GetOrAddAdorner(typeof(UsableAdorner));
                usableAdorner.SetEnable((bool)e.NewValue);
            }
        }
        #endregion





        #region 递归查找父控件
        /// <summary>
        /// Returns the element itself when it is already T; the walk stops at the first ancestor
        /// that is not a FrameworkElement.
        /// </summary>
        public static T GetParentFrameWorkElement<T>(object child) where T : FrameworkElement
        {
            T parent = null;
            FrameworkElement FE_child = child as FrameworkElement;
            // A child that is not a FrameworkElement makes the loop run zero times, so the method
            // returns null; the walk also ends with null at the tree root.
            while (parent == null && FE_child != null)
            {
                if (FE_child is T)
                    parent = FE_child as T;
                else
                    FE_child = VisualTreeHelper.GetParent(FE_child) as FrameworkElement;
            }
            return parent;
        }
        #endregion


        #region 遍历获取可视化树的子元素
        /// <summary>
        /// 取得可视化树一层节点的子元素
        /// </summary> 
        /// <typeparam name="T">子元素类型</typeparam> 
        /// <param name="parent">父路径</param> 
        /// <returns>第一个符合条件的子元素</returns> 
        public static T GetVisualChildren<T>(Visual parent, string name = "") where T : Visual
        {
            T found = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            /// popup有些特殊，需要Child获取
            if (parent.GetType() == typeof(Popup) && childCount == 0)
            {
                Popup popup = (Popup)parent;
                if (popup.Child != null)
                {
                    found = GetVisualChildren<T>(popup.Child, name);
                }
                return found;
            }
            // found is overwritten for each child, so a child whose subtree yields nothing leaves
            // it null and the scan moves on; null comes back when no child matches.
            for (int i = 0; i < childCount; i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);

                found = child as T;
                if (found == null)
                {
                    //若没找到，递归继续往下找
                    found = GetVisualChildren<T>(child, name);

                    /// 按路径深度优先找到的
                    if (found != null)
                    {
                        break;
                    }

                }
                else
                {
                    // With a name, a T whose Name differs is not accepted, but its subtree is
                    // still searched; for name "ok", a Grid named "a" that contains a Grid named
                    // "ok" returns the inner one.
                    if (name == "")
                    {
                        break;
                    }
                    else
                    {
                        FrameworkElement frameworkElement = found as FrameworkElement;
                        if (frameworkElement.Name == name)
                            break;
                        found = GetVisualChildren<T>(child, name);
                        if (found != null)
                            break;
                    }
                }

            }
            return found;

        }


        /// <summary>
        /// 取得可视化树一层节点的子元素
        /// </summary> 
        /// <typeparam name="T">子元素类型</typeparam> 
        /// <param name="parent">父路径</param> 
        /// <returns>第一个符合条件的子元素</returns> 
        public static T GetVisualChild<T>(Visual parent, string name = "") where T : Visual
        {
            // Same depth-first, name-filtered search as GetVisualChildren but without the Popup
            // step, so content inside a Popup is not reached when the search starts from the Popup
            // itself.
            T child = null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                Visual Vchild = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = Vchild as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(Vchild, name);
                    if (child != null)
                        break;
                }
                else
                {
                    if (name == "")
                    {
                        break;
                    }
                    else
                    {
                        FrameworkElement frameworkElement = child as FrameworkElement;
                        if (frameworkElement.Name == name)
                            break;
                        child = GetVisualChild<T>(Vchild, name);
                        if (child != null)
                            break;
                    }
                }
            }
            return child;
        }

        #endregion
    }
}

/*
 * Returns the adorner of an exact type on an element, reusing one already in the element's adorner
 * layer or else creating one and adding it there, so repeated calls hand back the same instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace IxtaTor.Models.Controls
{
    /// <summary>
    /// 附加前台效果，需谨慎，因为鼠标滚轮和键盘输入这些暂时还弭平不了bug
    /// 可参考UsableAdorner和GhostText
    /// </summary>
    public static class UIElementExtensions
    {
        public static Adorner GetOrAddAdorner(this UIElement uIElement, Type type)
        {
            var layer = AdornerLayer.GetAdornerLayer(uIElement);
            if (layer == null) throw new Exception("VisualParents Must have AdornerDecorator!");
            // Only direct subclasses of Adorner pass; a type that derives from another adorner
            // class is rejected.
            if (type.BaseType != typeof(Adorner)) throw new Exception("Type Must be Adorner");
            var adorner = layer.GetAdorners(uIElement)?.FirstOrDefault(x => x?.GetType() == type);
            if (adorner == null)
            {
                // The type needs a public constructor that takes the element as its single
                // argument.
                adorner = Activator.CreateInstance(type, uIElement) as Adorner;
                layer.Add(adorner);
            }

            return adorner;
        }

    }
}

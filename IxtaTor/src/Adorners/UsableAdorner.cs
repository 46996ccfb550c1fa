using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IxtaTor.Adorners
{
    /// <summary>
    /// 不可用状态提示: while disabled it covers the element with a light veil that takes the mouse.
    /// ControlHelper.IsEnable adds it through UIElementExtensions.GetOrAddAdorner, which needs it to
    /// derive directly from Adorner.
    /// </summary>
    public class UsableAdorner : Adorner
    {
        private bool isEnable = true;

        public UsableAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        public void SetEnable(bool isEnable)
        {
            this.isEnable = isEnable;
            IsHitTestVisible = !isEnable;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!isEnable)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF)), null, new Rect(AdornedElement.RenderSize));
            }
        }
    }
}

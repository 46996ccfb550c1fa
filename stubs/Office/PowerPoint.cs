// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): only the members this add-in calls, as plain holders.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Selecting does nothing, as there is no PowerPoint view.
    /// </summary>
    public class Slide
    {
        public void Select()
        {
        }
    }

    public class Shape
    {
        public void Select(MsoTriState Replace)
        {
        }
    }

    public class TextRange
    {
        public string Text { get; set; }
        public Font Font { get; } = new Font();

        public void Select()
        {
        }
    }

    public class Font
    {
        public ColorFormat Color { get; } = new ColorFormat();
        public float Size { get; set; }
        public MsoTriState Bold { get; set; }
        public MsoTriState Italic { get; set; }
        public MsoTriState Underline { get; set; }
    }
}

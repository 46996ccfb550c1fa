// Stand-in for Office's shared types (Microsoft.Office.Core, office.dll): only those this add-in names.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionRight = 2,
    }

    public enum MsoCTPDockPositionRestrict
    {
        msoCTPDockPositionRestrictNoChange = 1,
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1,
    }

    public enum MsoTextUnderlineType
    {
        msoUnderlineHeavyLine,
    }

    /// <summary>
    /// The handle of Office's ribbon UI, which the stand-in host does not have.
    /// </summary>
    public interface IRibbonUI
    {
    }

    /// <summary>
    /// Text of a shape, as PowerPoint's second text model. Selecting does nothing, as there is
    /// no view.
    /// </summary>
    public class TextRange2
    {
        public string Text { get; set; }
        public Font2 Font { get; } = new Font2();

        public void Select()
        {
        }
    }

    public class Font2
    {
        public ColorFormat Highlight { get; } = new ColorFormat();
        public ColorFormat UnderlineColor { get; } = new ColorFormat();
        public MsoTextUnderlineType UnderlineStyle { get; set; }
        public float Size { get; set; }
    }

    /// <summary>
    /// RGB is packed as red | green &lt;&lt; 8 | blue &lt;&lt; 16.
    /// </summary>
    public class ColorFormat
    {
        public int RGB { get; set; }
    }
}

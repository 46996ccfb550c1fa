using Quadalor_Common.Common;

namespace Quadalor_Common.Models.Commons.Structions
{
    /// <summary>
    /// Place of an item in a lattice layout: column X, row Y and the columns it spans.
    /// </summary>
    public class LatticeCell : NotifyBase
    {
        private int x;
        private int y;
        private int xSpanSmall = 1;

        public int X { get => x; set { x = value; NotifyPropertyChanged(); } }
        public int Y { get => y; set { y = value; NotifyPropertyChanged(); } }
        public int XSpanSmall { get => xSpanSmall; set { xSpanSmall = value; NotifyPropertyChanged(); } }
    }
}

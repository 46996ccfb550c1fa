/*
 * Defines System.Drawing colours for the marks. Each confidence level has a strong colour and a
 * light counterpart. Every colour is fully opaque, because FromArgb with three arguments sets
 * alpha to 255.
 */
using System.Drawing;

namespace Quadalor_Common.UI
{
    /// <summary>
    /// Colours of the marks: one per confidence level, a light one for highlighting, and the
    /// corrected and selection colours.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// These are static readonly and not const, because Color is a struct and cannot be a
        /// compile-time constant.
        /// </summary>
        public static readonly Color CONFIDENCE_HIGH_COLOR = Color.FromArgb(245, 34, 45);
        public static readonly Color CONFIDENCE_NORMAL_COLOR = Color.FromArgb(250, 140, 22);
        public static readonly Color CONFIDENCE_LOW_COLOR = Color.FromArgb(40, 115, 255);
        public static readonly Color CONFIDENCE_CUSTOM_COLOR = Color.FromArgb(114, 46, 209);
        public static readonly Color CONFIDENCE_HIGH_COLOR_LIGHT = Color.FromArgb(255, 204, 199);
        public static readonly Color CONFIDENCE_NORMAL_COLOR_LIGHT = Color.FromArgb(255, 231, 186);
        public static readonly Color CONFIDENCE_LOW_COLOR_LIGHT = Color.FromArgb(214, 228, 255);
        public static readonly Color CONFIDENCE_CUSTOM_COLOR_LIGHT = Color.FromArgb(239, 219, 255);
        public static readonly Color CorrectedColor = Color.FromArgb(82, 196, 26);
        /// <summary>
        /// The names are kept as they stand, and other code refers to them by these names.
        /// </summary>
        public static readonly Color yccColorDeleteSelected = Color.FromArgb(245, 113, 113);
        public static readonly Color yccColorSuggestSelected = Color.FromArgb(217, 247, 190);
    }
}

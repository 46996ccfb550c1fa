/*
 * Holds string constants: three keys under a "Word." prefix, and a relative image folder path.
 */
namespace IxtaTor.Difinitions
{
    /// <summary>
    /// 静态常量 存app中的一些常量。
    /// </summary>
    internal class AppConstants
    {
        public const string WordRangeBackgroundColorIndex = "Word.BackgroundColor";
        public const string WordRangeUnderLineColorIndex = "Word.UnderlineColor";
        public const string WordRangeUnderLineTypeIndex = "Word.UnderlineType";

        /// <summary>
        /// This relative path uses forward slashes and ends in a slash, ready to join with a base
        /// directory through Path.Combine.
        /// </summary>
        public const string ImageBaseDirectory = @"Resources/Images/";
    }
}

/*
 * Maps an ErrorMaps value to the prompt text shown to the user.
 */
using System.Collections.Generic;
using Quadalor_Common.Definitions;

namespace IxtaTor.Views.Domains
{
    /// <summary>
    /// 错误提示文字
    /// </summary>
    public static class ErrorMap
    {
        private static readonly Dictionary<ErrorMaps, string> texts = new Dictionary<ErrorMaps, string>
        {
            { ErrorMaps.NotUpdateLevel, "试用版不能使用该功能，是否升级？" },
        };

        public static string GetErrorText(ErrorMaps error)
        {
            // Only NotUpdateLevel has text; any other value makes the indexer throw
            // KeyNotFoundException.
            return texts[error];
        }
    }
}

/*
 * Compared with an answer's code, as SetImportantNoteSwitch and GetPolishProgressAsync do.
 */
namespace Quadalor_Common.Core.ApiCode.Common
{
    /// <summary>
    /// 接口返回码
    /// </summary>
    public static class ReturnCode
    {
        public const int AllSuccessed = 200;
        public const int TokenIsNotExisted = 401;
    }
}

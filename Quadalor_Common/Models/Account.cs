/*
 * Holds the signed-in user's id, token, names and user type, the remaining character and letter
 * allowances, and flags for which equities and buttons to show.
 */
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models
{
    /// <summary>
    /// 登录用户及其权益
    /// </summary>
    public class Account
    {
        public string Id { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Typed as UserTypeEnum, so this holds the user kind and not a version number.
        /// </summary>
        public UserTypeEnum Version { get; set; }
        public int MaxTextNumRestrict { get; set; }
        public long CharacterResidue { get; set; }
        public int LetterResidue { get; set; }
        public bool ShowEquities { get; set; }
        public bool ShowLetterEquities { get; set; }
        public bool ShowStandardButton { get; set; }
        public bool ShowLetterButton { get; set; }
    }
}

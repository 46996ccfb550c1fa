/*
 * Plain data holder of four strings: word_type, word_text, word_reason and msg.
 */
namespace Quadalor_Common.Models.CustomWords
{
    public class AddStatus
    {
        public string word_type { get; set; }
        public string word_text { get; set; }
        public string word_reason { get; set; }
        public string msg { get; set; }
    }
}

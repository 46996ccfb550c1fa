/*
 * Replacement texts compare by value, so the operators, Equals and GetHashCode agree, and a
 * suggestion works as a key in hashed sets and dictionaries.
 */
namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// A replacement text offered for a mistake, with the service's confidence in it. Two
    /// suggestions are equal when text and score are.
    /// </summary>
    public class CorrectionMistakeSuggestion
    {
        public string Suggestion { get; set; }
        public double Score { get; set; }

        public CorrectionMistakeSuggestion()
        {
        }

        public CorrectionMistakeSuggestion(string suggestion, double score)
        {
            Suggestion = suggestion;
            Score = score;
        }

        public override string ToString()
        {
            return Suggestion ?? string.Empty;
        }

        public override bool Equals(object obj)
        {
            return obj is CorrectionMistakeSuggestion other && other.Suggestion == Suggestion && other.Score == Score;
        }

        public override int GetHashCode()
        {
            // Null text hashes like empty text, so a null-text and an empty-text suggestion with
            // the same score share a hash but are not Equal.
            return (Suggestion ?? string.Empty).GetHashCode() ^ Score.GetHashCode();
        }

        public static bool operator ==(CorrectionMistakeSuggestion a, CorrectionMistakeSuggestion b)
        {
            // Testing a for null first means two nulls are equal and a null left side never
            // throws; a non-null a against null is false.
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(CorrectionMistakeSuggestion a, CorrectionMistakeSuggestion b)
        {
            return !(a == b);
        }
    }
}

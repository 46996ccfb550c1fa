using Quadalor_Common.Models.Corrections;

namespace Quadalor_Common.Models.Events
{
    /// <summary>
    /// Tells the panels that a mistake was fixed, ignored or restored. Each mistake owns one
    /// publisher; subscribing the same handler twice keeps a single subscription, so a panel may
    /// subscribe a mistake both generically and per group without being called twice.
    /// </summary>
    public class CorrectionMistakeModifiedEventPublisher
    {
        public delegate void CorrectionMistakeModifiedDelegate(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event);

        private CorrectionMistakeModifiedDelegate handlers;

        public event CorrectionMistakeModifiedDelegate CorrectionMistakeModified
        {
            add
            {
                lock (this)
                {
                    handlers -= value;
                    handlers += value;
                }
            }
            remove
            {
                lock (this)
                {
                    handlers -= value;
                }
            }
        }

        public void Invoke(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
            handlers?.Invoke(mistake, _event);
        }
    }
}

namespace Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility
{
    /// <summary>
    /// Counts the reconnect attempts of one call.
    /// </summary>
    public class RetryChecker
    {
        /// <summary>
        /// Reconnect attempts allowed for one call.
        /// </summary>
        public const int MaxRetryCount = 3;

        private int count = 0;

        /// <summary>
        /// Whether one more attempt is allowed; unlimited ignores the count.
        /// </summary>
        public bool ShallRetry(bool unlimited)
        {
            return unlimited || this.count < RetryChecker.MaxRetryCount;
        }

        public void CountUp()
        {
            this.count++;
        }
    }
}

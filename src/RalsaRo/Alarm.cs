namespace RalsaRo
{
    public class Alarm
    {
        /// <summary>
        /// Alarm numbers start at 0, so AL1 is 0 and AL2 is 1.
        /// </summary>
        public enum AlNum : int
        {
            AL1,
            AL2
        }

        /// <summary>
        /// Alarm output when triggered
        /// </summary>
        public enum AlType : int
        {
            /// <summary>
            /// Value 1 has no name, so casting a raw 1 gives an unnamed AlType.
            /// </summary>
            AlOff = 0,
            AlLow = 2,
            AlHigh = 3
        }

        /// <summary>
        /// How the alarm can be reset
        /// </summary>
        public enum AlResetType : int
        {
            AlManual,
            AlAuto
        }

        public enum AlEventType : int
        {
            AlTriggered, // to set
            AlAcknowledged, // to clear triggered
            AlReset // to make sure the alarm is cleared
        }
    }
}

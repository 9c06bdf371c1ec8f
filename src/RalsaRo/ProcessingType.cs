/*
 * Names three processing hold modes with the fixed values 0, 1 and 2.
 */
namespace RalsaRo
{
        public enum ProcessingType
        {
                HoldOff     = 0,
                HoldValley  = 1,
                HoldPeak    = 2
        }
}

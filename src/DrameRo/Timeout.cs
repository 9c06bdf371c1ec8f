/*
 * Wraps a one-shot timer that calls a single handler once, a given number of seconds after attach;
 * each attach first removes the earlier handler, so only the newest one fires.
 */
using System.Threading;
using System.Timers;

namespace DrameRo
{
    public class Timeout
    {
        protected System.Timers.Timer timer;
        protected System.Timers.ElapsedEventHandler timer_event;

        public Timeout()
        {
            timer = new System.Timers.Timer();
            timer.AutoReset = false;
        }

        ~Timeout()
        {
        }

        public void attach(System.Timers.ElapsedEventHandler e, float period)
        {
            this.detach();
            this.timer_event = e;
            // Seconds become milliseconds: a period of 1.5 gives an interval of 1500.
            timer.Interval = period * 1000f;
            timer.Elapsed += e;
            timer.Enabled = true;
        }

        public void detach()
        {
            timer.Elapsed -= this.timer_event;
        }
    }
}

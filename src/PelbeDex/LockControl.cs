namespace PelbeDex
{
    /**************************************************************************************
     * PyroMini Bus sensors have many advanced settings that can cause trouble for the 
     * average user if changed. In order for these settings to remain as simple as possible
     * they remain "hidden" until the user enters a password to unlock them.
     * 
     **************************************************************************************/
    public class LockControl
    {
        // If the sensor is unlocked, this value will be set to true.
        // When a sensor Settings is created, this will be set to false
        public bool Unlocked;
        /// <summary>
        /// Held only in memory. Each new LockControl starts with the constructor's default again.
        /// </summary>
        protected string Password;

        public LockControl()
        {
            this.Unlocked = false;
            this.Password = "1234";
        }

        /// <summary>
        /// Affects only this instance, and nothing here stores the new password.
        /// </summary>
        public void SetPassword(string NewPassword)
        {
            this.Password = NewPassword;
        }

        public string GetPassword()
        {
            return (this.Password);
        }
    }
}

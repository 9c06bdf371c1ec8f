using System.Linq;


namespace RalsaRo
{
    public class InterfaceStatus
    {
        /// <summary>
        /// The communications interface command
        /// </summary>
        public Interface_Commands command;

        /// <summary>
        /// The modus operandi of the communications interface
        /// </summary>
        public Interface_Modes mode;

        /// <summary>
        /// Return code from command
        /// </summary>
        public Interface_Returns return_code;

        /// <summary>
        /// A new status starts idle, with no command and R_MB_INIT, so GetStatus reports R_MB_INIT
        /// until something changes it.
        /// </summary>
        public InterfaceStatus()
        {
            command = Interface_Commands.MB_NONE;
            mode = Interface_Modes.M_MB_IDLE;
            return_code = Interface_Returns.R_MB_INIT;
        }
    }
}

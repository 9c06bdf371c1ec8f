/*
 * Abstract base for a communications interface that keeps one InterfaceStatus, created idle with
 * an init return code. GetStatus and GetMode read it, and it is protected so subclasses
 * implementing SendRequest can update it.
 */
namespace RalsaRo
{
    public abstract class PelbemexInterface
    {
        protected InterfaceStatus status;


        public PelbemexInterface()
        {
            status = new InterfaceStatus();
        }

        /// <summary>
        /// GetStatus
        /// </summary>
        /// <returns>Return status</returns>
        public Interface_Returns GetStatus()
        {
            return status.return_code;
        }

        /// <summary>
        /// GetMode
        /// </summary>
        /// <returns>interface mode</returns>
        public Interface_Modes GetMode()
        {
            return status.mode;        
        }

        public abstract void SendRequest(InterfaceRequest request);
    }
}

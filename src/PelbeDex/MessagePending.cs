using System;
using System.Windows.Forms;

namespace PelbeDex
{
    /**************************************************************************************
     * Used by InterfaceRequest.cs (and others?) to handle a message that can't be displayed
     * from this thread, because it wasn't created on this thread. Create one instance per
     * form, that you can call from this thread and another.
     * 
     **************************************************************************************/
    public class MessagePending
    {
        /// <summary>
        /// Holds at most one message. A newer SetMessage overwrites one not yet read.
        /// </summary>
        protected String _Message;
        protected MessageBoxButtons _Buttons;
        protected MessageBoxIcon _Icon;
        protected bool _Status;

        public MessagePending()
        {
            Clear();
        }

        public void SetMessage(String message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            _Message = message;
            _Buttons = buttons;
            _Icon = icon;
            _Status = true;
        }

        /// <summary>
        /// Resets to no message, OK button, Hand icon and not pending.
        /// </summary>
        public void Clear()
        {
            _Message = null;
            _Buttons = MessageBoxButtons.OK;
            _Icon = MessageBoxIcon.Hand;
            _Status = false;
        }

        /// <summary>
        /// Reading does not clear the flag. The caller must call Clear after showing the message,
        /// or Pending stays true.
        /// </summary>
        public void GetMessage(ref String message, ref MessageBoxButtons buttons, ref MessageBoxIcon icon)
        {
            message = _Message;
            buttons = _Buttons;
            icon = _Icon;
        }

        public bool Pending()
        {
            return _Status;
        }
    }
}

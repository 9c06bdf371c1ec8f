/*
 * Wraps a SerialPort with small character-level calls. The port opens in the constructor, one
 * DataReceived handler at a time can be attached or swapped, and bytes are written or read singly.
 * Reads never block: getc returns null when no byte is waiting or the port is closed. The
 * finalizer closes a port that is still open.
 */
using System;
using System.IO.Ports;

namespace SerialCommunications
{
    public class Serial
    {
        protected SerialPort port;
        protected SerialDataReceivedEventHandler rx_irq;

        /// <summary>
        /// Because the port opens here, a missing or busy port throws from the constructor.
        /// </summary>
        public Serial(System.String com_port)
        {
            port = new SerialPort(com_port);
            port.Open();
        }

        ~Serial ()
        {
            if (port != null && port.IsOpen)
            {
                port.Close();
            }
        }

        public bool IsOpen()
        {
            if (port.IsOpen)
                return true;
            else
                return false;
        }

        public void Close()
        {
            if(IsOpen())
                port.Close();
        }

        public void attach(SerialDataReceivedEventHandler handler)
        {

            try
            {
                // Removing a null or absent handler does nothing, so the first attach works; the
                // finally block adds the new handler even if removal throws.
                port.DataReceived -= rx_irq;
            }
            finally
            {
                port.DataReceived += handler;
                rx_irq = handler;
                if (port.IsOpen == false)
                    port.Open();
            }
        }

        public void baud(int baud_rate)
        {
            port.BaudRate = baud_rate;
        }

        public void format(int data_bits, StopBits stop_bits, Parity parity)
        {
            port.StopBits = stop_bits;
            port.DataBits = data_bits;
            port.Parity = parity;
        }

        public bool readable()
        {
            if (port.IsOpen)
            {
                if (port.BytesToRead > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reopens a closed port before writing, and returns c in every case, including when
        /// opening or writing throws.
        /// </summary>
        public byte putc(byte c)
        {
            byte[] d = new byte[] { c };
            try
            {
                if (port.IsOpen == false)
                    port.Open();
                if (port.IsOpen)
                    port.Write(d, 0, 1);
                return c;
            }
            catch (Exception)
            {
                return c;
            }
        }

        /// <summary>
        /// Checking readable first means ReadByte, which waits on an empty buffer, only runs when a
        /// byte is ready.
        /// </summary>
        public byte? getc()
        {
            if (readable())
                return (byte)port.ReadByte();
            else
                return null;
        }
    }


}

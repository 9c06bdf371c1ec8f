namespace RalsaRo
{
    /// <summary>
    /// Modbus RTU CRC-16: polynomial 0xA001 (reflected), start 0xFFFF, sent low byte first.
    /// </summary>
    public class CRC
    {
        protected ushort Calculate(byte[] buffer, int start, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 1) != 0)
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    else
                        crc = (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Appends the CRC of buffer[0..length) and advances length by two; a leading 0xFF
        /// preamble is left out of the sum.
        /// </summary>
        public void Append_CRC(byte[] buffer, ref int length, bool preamble)
        {
            int start = preamble ? 1 : 0;
            ushort crc = Calculate(buffer, start, length - start);
            buffer[length++] = (byte)(crc & 0xFF);
            buffer[length++] = (byte)(crc >> 8);
        }

        /// <summary>
        /// True when the last two of count bytes are the CRC of the bytes before them.
        /// </summary>
        public bool Check_CRC(byte[] buffer, int count)
        {
            if (count < 3)
                return false;
            ushort crc = Calculate(buffer, 0, count - 2);
            return buffer[count - 2] == (byte)(crc & 0xFF) && buffer[count - 1] == (byte)(crc >> 8);
        }
    }
}

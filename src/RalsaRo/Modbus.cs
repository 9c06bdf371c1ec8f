/*
 * Talks to slaves over a serial port as a master: it turns one InterfaceRequest into one frame,
 * waits for one reply and records the outcome in status. SendRequest picks an MB_ builder by
 * command. Each builder marks status M_MB_SF with R_MB_INIT, throws away stale input, sets
 * _ExpectedRxCount and fills _TxBuffer with an optional 0xFF preamble, the slave, the function
 * code, big-endian fields and a CRC from _CRC. It then calls _SendFrame, which writes the bytes
 * and arms _ModbusTimer. Incoming bytes go through _RxInterupt, and the reply reaches
 * ProcessRxData either when _ExpectedRxCount bytes are in or when _TimeOut fires mid-reply.
 * ProcessRxData checks the reply, copies register data into the request's buffer and leaves mode
 * M_MB_INIT with a _T3_5 timer; when that timer expires, _TimeOut sets M_MB_IDLE, the mode
 * InterfaceRequestList.Process waits for.
 */
using System;
using System.IO.Ports;
using System.Timers;
using SerialCommunications;
using DrameRo;


namespace RalsaRo
{
        public class Modbus : PelbemexInterface
        {
                Serial _serial;
                byte[] _TxBuffer;
                byte[] _RxBuffer;
                /// <summary>
                /// Destination that ProcessRxData copies read data into; MB_Read and MB_ReadWrite
                /// set it, together with _ReturnIndex, from the request's data1 and index1.
                /// </summary>
                byte[] _ReturnBuffer;
                ushort _ReturnIndex;
                float _T1_5;
                float _T3_5;
                /// <summary>
                /// Extra wait that _SendFrame adds to the first reply deadline only.
                /// </summary>
                float _RxDelay;
                /// <summary>
                /// Bytes stored so far for the current reply, capped at 260. _ExpectedRxCount is
                /// the length of a complete good reply and is set by each builder.
                /// </summary>
                int _RxCount;
                int _ExpectedRxCount;
                /// <summary>
                /// Length of the last frame sent, preamble included; ProcessRxData compares the
                /// reply length against it.
                /// </summary>
                int _TxCount;
                bool _PreAmble;
                Timeout _ModbusTimer;
                /// <summary>
                /// Last request passed to SendRequest; ProcessRxData copies read data only while
                /// this is non-null.
                /// </summary>
                InterfaceRequest _request;
                CRC _CRC;

            // Constructor
            public Modbus(string comport)
            {
                // _serial must exist before SetSerial configures it. The defaults are 9600 baud, 8
                // data bits, one stop bit, no parity and no preamble.
                _serial = new Serial(comport);
                _ModbusTimer = new Timeout();
                // status comes from the PelbemexInterface constructor.
                SetSerial(9600, Parity.None, StopBits.One, 8, false);
                SetDelay(0.02f);
                _RxCount = 0;
                _ExpectedRxCount = 0;
                // Both buffers hold 260 bytes, the longest frame: a 125-word multiple write is
                // preamble, 7 header bytes, 250 data bytes and the CRC. The longest read reply is
                // 5 + 125*2 = 255 bytes.
                _RxBuffer = new byte[260];
                _TxBuffer = new byte[260];
                _CRC = new CRC();

                // The receive handler is attached last, after the buffers it writes into have been
                // allocated.
                _serial.attach(_RxInterupt);
            }

            // Constructor
            public Modbus(string comport, int BaudRate, Parity parity, StopBits stopbits, int Bits, bool PreAmble)
            {
                _serial = new Serial(comport);
                _ModbusTimer = new Timeout();

                SetSerial(BaudRate, parity, stopbits, Bits, PreAmble);

                SetDelay(0.02f);
                // Unlike the other constructor, this one replaces the inherited status with a new
                // InterfaceStatus.
                status = new InterfaceStatus();

                _RxCount = 0;

                // Data Buffers
                _RxBuffer = new byte[260];
                _TxBuffer = new byte[260];

                _CRC = new CRC();

                _serial.attach(_RxInterupt);
            }

            protected void ClosePort()
            {
                // Closes the port only when it exists and is open, so repeated calls do nothing.
                if ((_serial != null) && (_serial.IsOpen() == true))
                {
                    _serial.Close();
                }
            }

            ~Modbus()
            {
                _serial = null;
                _RxBuffer = null;
                _TxBuffer = null;
                _CRC = null;
            }

            public override void SendRequest(InterfaceRequest request)
            {
                // A null request is ignored and leaves status and _request as they were.
                if (request == null)
                    return;

                _request = request;

                // Quantities are cast from ushort to byte before the builders check the 1..125
                // range, so quantity1 = 300 becomes 44, and 256 becomes 0, which MB_Read rejects.
                // A command that matches no branch sends nothing and leaves status unchanged.
                if (request.command == (int)Interface_Commands.MB_RD)
                {
                    MB_Read(request.slave, request.address1, (byte)request.quantity1, request.data1, request.index1);
                }
                else if (request.command == (int)Interface_Commands.MB_RC)
                {
                    MB_ReadCoils(request.slave, request.address1, request.quantity1, request.data1, request.index1);
                }
                else if (request.command == (int)Interface_Commands.MB_RW)
                {
                    MB_ReadWrite(request.slave, request.address1, (byte)request.quantity1, request.data1, request.index1, request.address2, (byte)request.quantity2, request.data2, request.index2); 
                }
                else if (request.command == (int)Interface_Commands.MB_WR)
                {
                    // A single write uses address2 and the two bytes at data2[index2]; quantity2
                    // is not used.
                    MB_Write(request.slave, request.address2, request.data2, request.index2);
                }
                else if (request.command == (int)Interface_Commands.MB_MW)
                {
                    MB_MultipleWrite(request.slave, request.address2, (byte)request.quantity2, request.data2, request.index2);      
                }
                else if (request.command == (int)Interface_Commands.MB_MC) // Write Multiple Coils
                {
                    MB_WriteCoils(request.slave, request.address2, request.quantity2, request.data2, request.index2);
                }
                else if(request.command==(int)Interface_Commands.MB_UC)
                {
                    MB_Unlock(request.slave);
                }
            }

            protected void MB_Unlock(byte Slave)
            {
                status.mode = Interface_Modes.M_MB_SF;
                status.command = Interface_Commands.MB_UC;
                status.return_code = Interface_Returns.R_MB_INIT;
                                    
                // Throw away any left - over Rx bytes
                while(_serial.readable()==true)
                {
                    _serial.getc();
                }
                
                _RxCount = 0;
                // A good reply to this frame is 5 bytes long. The frame is the slave, MB_UC, MB_UK
                // and the CRC.
                _ExpectedRxCount = 5;
                int len = 0;
                                              
                if (_PreAmble == true)
                {
                    _TxBuffer[len++] = 0xFF;
                }
                
                // Construct Request
                _TxBuffer[len++] = Slave;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_UC;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_UK;

                _CRC.Append_CRC(_TxBuffer, ref len, _PreAmble);
                
                // Send Message
                _SendFrame(len);
            }

            protected void MB_ReadCoils(byte Slave, ushort Address, 
                                        ushort NoOfCoils, 
                                        byte[] DataStorage, ushort DataIndex)
            {

            }
           
            protected void MB_Read(byte Slave, ushort Address, byte NoOfWords, 
                                        byte[] DataStorage, ushort DataIndex)
            {
                // An out-of-range count returns before status is touched, so nothing is sent and
                // status keeps its previous values.
                if ((NoOfWords < 1) || (NoOfWords > 125))
                    return;

                status.mode = Interface_Modes.M_MB_SF;
                status.command = Interface_Commands.MB_RD;
                status.return_code = Interface_Returns.R_MB_INIT;

                // ProcessRxData later copies the reply here starting at DataIndex, so the buffer
                // must hold 2*NoOfWords bytes from that point.
                _ReturnBuffer = DataStorage;
                _ReturnIndex = DataIndex;
                
                // Throw away any left - over Rx bytes
                while(_serial.readable()==true)
                {
                    _serial.getc();
                }
                
                // Starting the count at 0 after the flush means only bytes of the new reply are
                // stored.
                _RxCount = 0;
                // A reply is the slave, function, byte count, 2 bytes per word and a 2-byte CRC:
                // 10 words expect 5 + 20 = 25 bytes.
                _ExpectedRxCount = 5 + NoOfWords * 2;
                
                int len = 0;
                
                if (_PreAmble == true)
                {
                    // The optional 0xFF goes out before the slave address, and _SendFrame strips
                    // it from _TxBuffer after sending.
                    _TxBuffer[len++] = 0xFF;
                }
                
                // Construct Request
                _TxBuffer[len++] = Slave;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_RD; // Read Holding Registers
                // The address goes high byte first: 0x1234 is sent as 0x12, 0x34.
                _TxBuffer[len++] = (byte)((Address & 0xFF00) >> 8);
                _TxBuffer[len++] = (byte)(Address & 0x00FF);
                // The high byte of the register count is always 0 because NoOfWords is at most
                // 125.
                _TxBuffer[len++] = 0;
                _TxBuffer[len++] = NoOfWords;     // Number of registers to read

                // Append_CRC gets len by ref along with the preamble flag. _SendFrame then sends
                // exactly len bytes, so len must come back covering the CRC.
                _CRC.Append_CRC(_TxBuffer, ref len, _PreAmble);
                
                // Send Message
                _SendFrame(len); 
            }

            protected void MB_Write(byte Slave, ushort Address,        
                                              byte[] WriteData, ushort WriteIndex)
            {
                status.mode = Interface_Modes.M_MB_SF;
                status.command = Interface_Commands.MB_WR;
                status.return_code = Interface_Returns.R_MB_INIT;
                
                // Throw away any left - over Rx bytes
                while(_serial.readable()==true)
                {
                    _serial.getc();
                }
                
                _RxCount = 0;
                // A good reply echoes the 8-byte request, which is why ProcessRxData exempts MB_WR
                // from its equal-length check.
                _ExpectedRxCount = 8;       // 5 + 2*3
                
                int len = 0;
                
                if (_PreAmble == true)
                {
                    _TxBuffer[len++] = 0xFF;
                }
                
                // Construct Frame
                _TxBuffer[len++] = Slave;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_WR;    // Write Holding Register
                _TxBuffer[len++] = (byte)((Address & 0xFF00) >> 8);
                _TxBuffer[len++] = (byte)(Address & 0x00FF);
                // WriteData holds each word low byte first, so WriteData[WriteIndex+1] goes out as
                // the high byte: stored bytes 0x34, 0x12 send the value 0x1234. ProcessRxData
                // stores read words the same way.
                _TxBuffer[len++] = WriteData[WriteIndex+1];
                _TxBuffer[len++] = WriteData[WriteIndex+0];

                _CRC.Append_CRC(_TxBuffer, ref len, _PreAmble);
                
                // Send Message
                _SendFrame(len);
            }

            protected void MB_MultipleWrite(byte Slave, ushort Address, 
                                            byte NoOfWords, 
                                            byte[] WriteData, ushort WriteIndex)
            {
                // Out-of-range counts return without sending. 126 words would need 1 + 7 + 252 + 2
                // = 262 bytes, more than the 260-byte _TxBuffer.
                if ((NoOfWords < 1) || (NoOfWords > 125))
                    return;

                status.mode = Interface_Modes.M_MB_SF;
                status.command = Interface_Commands.MB_MW;
                status.return_code = Interface_Returns.R_MB_INIT;
                
                // Throw away any left - over Rx bytes
                while(_serial.readable()==true)
                {
                    _serial.getc();
                }
                
                _RxCount = 0;
                // The reply to a multiple write is a fixed 8 bytes (slave, function, address,
                // count, CRC) whatever NoOfWords is.
                _ExpectedRxCount = 8;       // 5 + 2*3
                
                int len = 0;
                
                if (_PreAmble == true)
                {
                    _TxBuffer[len++] = 0xFF;
                }

                // Construct Request
                _TxBuffer[len++] = Slave;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_MW;    // Write Multiple Holding Registers
                _TxBuffer[len++] = (byte)((Address & 0xFF00) >> 8);
                _TxBuffer[len++] = (byte)(Address & 0x00FF);
                _TxBuffer[len++] = 0x00;
                _TxBuffer[len++] = NoOfWords;     // Number of registers to write
                // The byte count is 2*NoOfWords, at most 250, so it fits the cast to byte.
                _TxBuffer[len++] = (byte)(0x02 * NoOfWords);      // Number of databytes to follow
                        
                for (int i = 0; i < NoOfWords; i++)
                {
                    _TxBuffer[len++] = WriteData[WriteIndex + (2 * i) + 1];
                    _TxBuffer[len++] = WriteData[WriteIndex + (2 * i)];
                }

                _CRC.Append_CRC(_TxBuffer, ref len, _PreAmble);
                
                // Send Message
                _SendFrame(len); 
            }
       
            protected void MB_WriteCoils(byte Slave, ushort Address,
                            ushort NoOfCoils,
                            byte[] WriteData, ushort WriteIndex)
            {

            }

            protected void MB_ReadWrite(byte Slave, ushort ReadAddress,
                                        byte NoOfReadWords,
                            byte[] DataStorage, ushort DataIndex,
                            ushort WriteAddress, byte NoOfWriteWords,
                            byte[] WriteData, ushort WriteIndex)
            {
                if ((NoOfReadWords < 1) || (NoOfReadWords > 125))
                    return;

                // Holding the write count to 121 keeps the frame within _TxBuffer: 11 header
                // bytes, 242 data bytes and the CRC make 255 bytes, or 256 with the preamble.
                if ((NoOfWriteWords < 1) || (NoOfWriteWords > 121))
                    return;

                _ReturnBuffer = DataStorage;
                _ReturnIndex = DataIndex;

                status.mode = Interface_Modes.M_MB_SF;
                status.command = Interface_Commands.MB_RW;
                status.return_code = Interface_Returns.R_MB_INIT;
                
                
                // Throw away any left - over Rx bytes
                while(_serial.readable()==true)
                {
                    _serial.getc();
                }
                
                _RxCount = 0;
                // Only read data comes back, so the expected length depends on NoOfReadWords
                // alone: 3 words expect 11 bytes.
                _ExpectedRxCount = 5 + NoOfReadWords * 2;
                int len = 0;
                
                if (_PreAmble == true)
                {
                    _TxBuffer[len++] = 0xFF;
                }
                
                // Construct Request
                _TxBuffer[len++] = Slave;
                _TxBuffer[len++] = (byte)Interface_Commands.MB_RW;    // Write Multiple Holding Registers then read
                // The read address and count go before the write address and count, each high byte
                // first.
                _TxBuffer[len++] = (byte)((ReadAddress & 0xFF00) >> 8);
                _TxBuffer[len++] = (byte)(ReadAddress & 0x00FF);
                _TxBuffer[len++] = 0x00;
                _TxBuffer[len++] = NoOfReadWords;     // Number of registers to Read

                _TxBuffer[len++] = (byte)((WriteAddress & 0xFF00) >> 8);
                _TxBuffer[len++] = (byte)(WriteAddress & 0x00FF);
                _TxBuffer[len++] = 0x00;
                _TxBuffer[len++] = NoOfWriteWords;     // Number of registers to Write
                
                _TxBuffer[len++] = (byte)(0x02 * NoOfWriteWords);      // Number of databytes to follow
                
                for (int i = 0; i < NoOfWriteWords; i++)
                {
                    _TxBuffer[len++] = WriteData[WriteIndex + (2 * i) + 1];
                    _TxBuffer[len++] = WriteData[WriteIndex + (2 * i)];
                }
                
                _CRC.Append_CRC(_TxBuffer, ref len, _PreAmble);
                
                // Send Message
                _SendFrame(len); 
            }
            
            public void SetSerial(int BaudRate, Parity parity, StopBits stopbits, 
                    int Bits, bool PreAmble)
            {
                _serial.baud(BaudRate);
                _serial.format(Bits, stopbits, parity);

                // The character times assume 11 bits per character: 1.5 characters is
                // 16.5/BaudRate and 3.5 characters is 38.5/BaudRate. At 9600 bits per second these
                // come to about 0.00172 and 0.00401 seconds.
                _T1_5 = 16.5F / BaudRate;
                _T3_5 = 38.5F / BaudRate;

                // Takes effect on the next frame built, since each builder reads _PreAmble.
                _PreAmble = PreAmble;
            }

            public void SetDelay(float RxDelay)
            {
                // Only _SendFrame reads this, adding it to the first reply deadline; both
                // constructors set it to 0.02.
                _RxDelay = RxDelay;
            }


            protected void _SendFrame(int FrameLength)
            {
                // While the mode is M_MB_TX, _RxInterupt throws away any bytes, so nothing heard
                // during sending is taken as part of the reply.
                status.mode = Interface_Modes.M_MB_TX;   
                
                // ensure the rx buffer is clear before we send
                while(_serial.readable())
                    _serial.getc(); 

                // FrameLength bytes go out one putc at a time, preamble included.
                for (int i = 0; i < FrameLength; i++)
                    _serial.putc(_TxBuffer[i]);

              
                // Shifting out the preamble lines _TxBuffer[0] and [1] up with the slave and
                // function bytes of the reply, which ProcessRxData compares against them.
                if (_PreAmble == true)
                {
                    // Remove pre-amble for diagnostics
                    for (int i = 0; i < (FrameLength - 1); i++)
                        _TxBuffer[i] = _TxBuffer[i + 1];
                }
                
                                            
                // WAIT is set before the timer is armed so that a reply or timeout coming at once
                // finds the right mode.
                status.mode = Interface_Modes.M_MB_WAIT;
                // The deadline is 7.5 character times per expected byte,
                // (_T1_5/1.5)*2.5*3*_ExpectedRxCount, plus _RxDelay. A 10-word read at 9600
                // expects 25 bytes: 0.00114583*7.5*25 ≈ 0.215, plus 0.02 ≈ 0.235.
                float timeoutper = _T1_5 / 1.5F * 2.5F * _ExpectedRxCount * 3;       // Tchar * 2.5
                float tx_timeout = timeoutper + _RxDelay;

                _ModbusTimer.attach(_TimeOut, tx_timeout);

                // _TxCount keeps the full length, preamble included, for the length check in
                // ProcessRxData.
                _TxCount = FrameLength;
            }

            protected void _RxInterupt(object sender, SerialDataReceivedEventArgs e)
            {
                // Runs on serial receive and is also called from _TimeOut with e null, so it must
                // not use e. Bytes are stored only while waiting for or receiving a reply; in any
                // other mode they are read and thrown away.
                if ((status.mode == Interface_Modes.M_MB_WAIT) ||
                    (status.mode == Interface_Modes.M_MB_RX))
                {
                    while (_serial.readable())
                    {
                        // getc returns a nullable value here, and a null is stored as 0.
                        byte value = (byte)(_serial.getc() ?? 0);
                        // Bytes beyond the buffer are read and discarded, so _RxCount stays at
                        // most 260.
                        if (_RxCount < _RxBuffer.Length)
                        {
                            _RxBuffer[_RxCount] = value;
                            _RxCount++;
                        }
                    }
                    
                    // If transmission has commenced, then need to start a new timmer for timeout between bytes
                    if (status.mode == Interface_Modes.M_MB_WAIT)
                    {
                        // This deadline is armed only on the move from WAIT to RX, not for later
                        // bytes. It therefore bounds the whole reply from its first batch of bytes
                        // and leaves out the _RxDelay used for the first deadline.
                        float timeoutper = _T1_5 / 1.5F * 2.5F * _ExpectedRxCount * 3;       // Tchar * 2.5

                        _ModbusTimer.attach(_TimeOut, timeoutper);
                        status.mode = Interface_Modes.M_MB_RX;                
                    }
                }
                else
                {
                    // Bad mode, ignore all characters;
                    while (_serial.readable())
                        _serial.getc();
                }
                
                
                // Need to check if we have received all we need
                if (_RxCount == _ExpectedRxCount)
                {
                    // Reaching exactly _ExpectedRxCount finishes at once without waiting for the
                    // timer. A shorter reply, such as a 5-byte exception, finishes only when
                    // _TimeOut fires in RX mode.
                    ProcessRxData();
                }
            }


            protected void _TimeOut(object sender, ElapsedEventArgs e)
            {
                // Abandoned Request, ignore.
                if (status.mode == Interface_Modes.M_MB_INIT)
                {
                    // M_MB_INIT means the quiet time of _T3_5 after a reply has passed. Setting
                    // IDLE lets InterfaceRequestList.Process pick up status, and detach stops this
                    // timer.
                    status.mode = Interface_Modes.M_MB_IDLE;
                    _ModbusTimer.detach();
                }

                else if (status.mode == Interface_Modes.M_MB_WAIT)
                {
                    // If Not yet time to start sending, maybe we were interupted
                    if (_serial.readable() == true)
                    {
                        // Bytes already waiting at the deadline are handled as a late receive
                        // instead of a timeout; _RxInterupt moves the mode to RX and arms the
                        // reply deadline.
                        _RxInterupt(sender, null);
                    }
                    else
                    {
                        // Nothing arrived, so the result is R_MB_TO. It is reported after a
                        // further _T3_5 quiet time, when the INIT branch above sets IDLE.
                        status.mode = Interface_Modes.M_MB_INIT;
                        status.return_code = Interface_Returns.R_MB_TO;
                        _ModbusTimer.attach(_TimeOut, _T3_5);
                    }
                }

                else if (status.mode == Interface_Modes.M_MB_RX)
                {
                    // If Next character coming, maybe we were interupted
                    if (_serial.readable() == true)
                    {
                        // In RX mode, waiting bytes are read first; _RxInterupt does not re-arm
                        // the timer here, because the mode is already RX.
                        _RxInterupt(sender, null);
                    }
                    else
                    {
                        // No more bytes are coming, so the reply is judged as it stands.
                        // ProcessRxData reports a short reply as R_MB_TO unless it carries the
                        // exception bit.
                        ProcessRxData();
                    }
                }

                else
                {
                    // In the unlikely event that we have got rqequested but have been sitting
                    // there doing nothing for most of the packet time, abandon
                    // Abandoned Request, ignore.
                    status.mode = Interface_Modes.M_MB_INIT;
                    // Any other mode (SF, TX, PRO or IDLE) resets to INIT with R_MB_INIT. Once the
                    // mode reaches IDLE, Process sees R_MB_INIT and sends the head again, so the
                    // request is retried without being counted as a failure.
                    status.return_code = Interface_Returns.R_MB_INIT;
                    _ModbusTimer.attach(_TimeOut, _T3_5);
                }
    
            }
    
            protected void  ProcessRxData()
            {
                // PRO mode makes _RxInterupt throw away bytes that arrive while the reply is being
                // checked. The checks run in a fixed order, and the first that fails sets
                // return_code.
                status.mode = Interface_Modes.M_MB_PRO; 
                
                // Check for Exception
                if ((_RxBuffer[1] & 128) != 0)
                {
                    // The exception bit is tested before the length. An exception reply (slave,
                    // function | 0x80, code, CRC: 5 bytes) is shorter than _ExpectedRxCount for
                    // most requests and would otherwise be counted as a timeout.
                    status.return_code = Interface_Returns.R_MB_EX;
                }
                // Check inter-character timeout
                else if (_RxCount != _ExpectedRxCount)
                {
                    // A count that differs from the expected one is a timeout; the INIT mode and
                    // timer set here are set again at the end.
                    status.mode = Interface_Modes.M_MB_INIT;
                    status.return_code = Interface_Returns.R_MB_TO;
                    _ModbusTimer.attach(_TimeOut, _T3_5);
                }
                // Check for Slave Mismatch, and Function Mismatch
                else if ((_RxBuffer[0] != _TxBuffer[0]) || (_RxBuffer[1] != _TxBuffer[1]))
                {
                    // Compares against _TxBuffer[0] and [1], which hold the slave and function
                    // code once _SendFrame has removed the preamble.
                    status.return_code = Interface_Returns.R_MB_MM;
                }
                // Check CRC
                else if (_CRC.Check_CRC(_RxBuffer, _RxCount) == false)
                {
                    // Check_CRC runs over all _RxCount received bytes.
                    status.return_code = Interface_Returns.R_MB_CRC;
                }
                // Check Length
                else if ((_RxCount == _TxCount) &&
                            (status.command != Interface_Commands.MB_MK) &&
                            (status.command != Interface_Commands.MB_WC) &&
                            (status.command != Interface_Commands.MB_WR) &&
                            (status.command != Interface_Commands.MB_UC))
                {
                    // A reply exactly as long as the sent frame counts as a mismatch, except for
                    // the four commands listed. MB_WR sends 8 bytes and its good reply is also 8,
                    // so without the exemption every good single write would fail here. _TxCount
                    // includes any preamble byte.
                    status.return_code = Interface_Returns.R_MB_MM;
                }
                // Correct Reply
                else
                {
                    // Only this branch sets R_MB_OK, and the data copies below run only for a good
                    // reply.
                    status.return_code = Interface_Returns.R_MB_OK;
                    
                    // Process specific function Here
                    if ((status.command == Interface_Commands.MB_RD) ||
                        (status.command == Interface_Commands.MB_RR) ||
                        (status.command == Interface_Commands.MB_RW))
                    {
                        if (_request != null)
                        {
                   
                            // Reply data starts at byte 3, after the slave, function and byte
                            // count. Each register is stored low byte first: data 0x12, 0x34 at
                            // bytes 3 and 4 lands as 0x34 at _ReturnIndex and 0x12 right after it.
                            for (int i = 0; i < (_RxCount - 5); i += 2)
                            {
                                // Stops at the byte count in _RxBuffer[2]: with a count of 4, i
                                // takes the values 0 and 2, then breaks at 4.
                                if ((i + 1) >= _RxBuffer[2])
                                    break;

                                // Little endian correction
                                _ReturnBuffer[_ReturnIndex + i] = _RxBuffer[i + 4];
                                _ReturnBuffer[_ReturnIndex + i + 1] = _RxBuffer[i + 3];
                            }
                        }
                    }
                    else if ((status.command == Interface_Commands.MB_RC) ||
                             (status.command == Interface_Commands.MB_RI))
                    {
                        if (_request != null)
                        {
                            for (int k = 0; (k < _RxBuffer[2]) && (k < (_RxCount - 5)); k++)
                            {
                                _ReturnBuffer[_ReturnIndex + k] = _RxBuffer[k + 3];
                            }
                        }
                    }
                }
                // Go back into wait state, start timmer so new request can be accepted
                status.mode = Interface_Modes.M_MB_INIT; 
                // Every outcome ends here in INIT with a _T3_5 timer. This gives 3.5 character
                // times of line silence, about 4 ms at 9600, before _TimeOut sets IDLE and the
                // next request can go.
                _ModbusTimer.attach(_TimeOut, _T3_5);
              
            }
        }
}

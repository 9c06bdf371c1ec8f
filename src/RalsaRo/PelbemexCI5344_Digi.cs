/*
 * Drives one Modbus slave through a shared request queue. The constructor queues a one-shot
 * combined request that writes an unlock word, followed by two repeating reads: one of the
 * 23-register main block and one of the 26-register calibration block. Each read lands in a fixed
 * byte buffer. The Process and ProcessCal callbacks decode those buffers into the public data and
 * caldata objects when the queue reports no failures, and clear them once it reports ten or more.
 * Write methods stage bytes in separate write buffers at the same offsets the read layout uses,
 * then queue a combined write-and-read request with InsertNext. Get and Command give string-keyed
 * access to the decoded values and the write methods.
 */
using System;
using System.Text;
using System.Windows.Forms;
using FTD2XX_NET;
using System.IO.Ports;
using System.Diagnostics;

namespace RalsaRo
{
    /// <summary>
    /// Decoded calibration block filled by ProcessCal; the nullable floats become null and the
    /// counters zero once the queue reports ten or more failures.
    /// </summary>
    public class ci5344_digi_cal_t
    {
        /// <summary>
        /// Each nullable float mirrors one 4-byte value at the matching ci5344_digi_cal_index_t
        /// offset of _CalReadData.
        /// </summary>
        public float? V_OTS;
        public float? V_OTS2;
        public float? kO;
        public float? Gain;
        public float? Offset;
        public float? Revision;
        public float? DACA_Lo;
        public float? DACA_Hi;
        public float? DACB_Lo;
        public float? DACB_Hi;
        /// <summary>
        /// Holds Normal until the first successful calibration read; ProcessCal writes the raw enum
        /// value 0 here after repeated failures.
        /// </summary>
        public PelbemexModbusDevice.mode_t OutputMode = PelbemexModbusDevice.mode_t.Normal;
        /// <summary>
        /// FailCount and SuccessCount are decoded from the device's calibration block at offsets 44
        /// and 48, not taken from the request queue's own fail counter.
        /// </summary>
        public UInt32 FailCount;
        public UInt32 SuccessCount;
    }

    class PelbemexCI5344_Digi : PelbemexModbusDevice
    {
        // ====================
        //   DATA and COMMAND  
        // ====================
        protected byte[] _ReadData;
        /// <summary>
        /// Staging buffer for main-block writes, laid out like _ReadData so each
        /// ci5344_digi_index_t offset addresses the same register; each write method fills only the
        /// bytes of the registers it sends.
        /// </summary>
        protected byte[] _WriteData;

        /// <summary>
        /// _CalReadData holds 13 four-byte values (26 registers) read from address 0x90 onward;
        /// _CalWriteData uses the same layout for calibration writes.
        /// </summary>
        protected byte[] _CalReadData;
        protected byte[] _CalWriteData;

        /// <summary>
        /// Unlock buffers cover the single register at 0x80.
        /// </summary>
        protected byte[] _UnlockReadData;
        protected byte[] _UnlockWriteData;

        /// <summary>
        /// Decoded main-block values refreshed by Process; callers read them directly or through
        /// Get.
        /// </summary>
        public ci5344_digi_t data;
        public ci5344_digi_cal_t caldata;
        public ci5344_digi_unlock_t unlockdata;

        /// <summary>
        /// Modbus register addresses of the main block, one per 16-bit register; SerialNo spans
        /// registers 2 and 3, which is why ModbusAddr follows at 4.
        /// </summary>
        public enum ci5344_digi_address_t : int
        {
            aSenType        = 0,
            aSenFOV         = 1,
            aSerialNo       = 2,
            aModbusAddr     = 4,
            aOutputType     = 5,
            aReflectedOnOff = 6,
            aReflectedTemp  = 7,
            aEmissivity     = 8,
            aTransmissivity = 9,
            aT_Low          = 10,
            aT_High         = 11,
            aHoldMode       = 12,
            aHoldPeriod     = 13,
            aAveragePeriod  = 14,
            aAverageTemp    = 15,
            aMinTemp        = 16,
            aMaxTemp        = 17,
            aFilteredTemp   = 18,
            aUnfilteredTemp = 19,
            aSensorTemp     = 20,
            aCJTemp         = 21,
            aError          = 22,
        }

        /// <summary>
        /// Calibration addresses step by 2 because each value is a 32-bit quantity spread over two
        /// registers.
        /// </summary>
        public enum ci5344_digi_cal_address_t : int
        {
            aV_OTS1    = 0x90,
            aV_OTS2    = 0x92,
            akO        = 0x94,
            aGain      = 0x96,
            aOffset    = 0x98,
            aRevision  = 0x9A,
            aDACA_Lo   = 0x9C,
            aDACA_Hi   = 0x9E,
            aDACB_Lo   = 0xA0,
            aDACB_Hi   = 0xA2,
            aOutputMode = 0xA4,
            aFailCount = 0xA6,
            aSuccessCount = 0xA8,
        }

        /// <summary>
        /// Byte offsets of each calibration value in the calibration buffers: 4 bytes per value, so
        /// offset = (address - 0x90) * 2, e.g. aGain 0x96 gives 6 * 2 = 12.
        /// </summary>
        public enum ci5344_digi_cal_index_t : int
        {
            iV_OTS1 = 0,
            iV_OTS2 = 4,
            ikO = 8,
            iGain = 12,
            iOffset = 16,
            iRevision = 20,
            iDACA_Lo  = 24,
            iDACA_Hi  = 28,
            iDACB_Lo  = 32,
            iDACB_Hi  = 36,
            iOutputMode = 40,
            iFailCount = 44,
            iSuccessCount = 48,
        }

        /// <summary>
        /// The single register written once by the constructor, queued with InsertNext while the
        /// periodic reads go in with InsertAtEnd.
        /// </summary>
        public enum ci5344_digi_unlock_address_t : int
        {
            aMode    = 0x80,
        }

        public enum ci5344_digi_unlock_index_t : int
        {
            iMode    = 0,
        }

        /// <summary>
        /// Byte offsets into _ReadData and _WriteData: each register takes two bytes, so offset =
        /// address * 2, e.g. aEmissivity 8 gives 16; the 32-bit SerialNo takes offsets 4 to 7.
        /// </summary>
        public enum ci5344_digi_index_t : int
        {
            iSenType        = 0,
            iSenFOV         = 2,
            iSerialNo       = 4,
            iModbusAddr     = 8,
            iOutputType     = 10,
            iReflectedOnOff = 12,
            iReflectedTemp  = 14,
            iEmissivity     = 16,
            iTransmissivity = 18,
            iT_Low          = 20,
            iT_High         = 22,
            iHoldMode       = 24,
            iHoldPeriod     = 26,
            iAveragePeriod  = 28,
            iAverageTemp    = 30,
            iMinTemp        = 32,
            iMaxTemp        = 34,
            iFilteredTemp   = 36,
            iUnfilteredTemp = 38,
            iSensorTemp     = 40,
            iCJTemp         = 42,
            iError          = 44,
        }

        /// <summary>
        /// Buffer sizes in bytes: 23 main registers * 2 = 46, 13 calibration values * 4 = 52, one
        /// unlock register * 2 = 2; the quantities 23 and 26 in the requests must stay in step with
        /// these.
        /// </summary>
        private const int ci5344_digi_memory_size = 46;
        private const int ci5344_digi_cal_memory_size = 52;
        private const int ci5344_digi_unlock_memory_size = 2;

        /// <summary>
        /// Fixed limits that Get reports as RangeMin and RangeMax; nothing in this class clamps
        /// values to them.
        /// </summary>
        private const float RangeMin = -20;
        private const float RangeMax = 1000;

        /// <summary>
        /// Shared queue owned outside this class; this object adds requests to it and, when
        /// finalized, removes the requests for its slave address.
        /// </summary>
        protected InterfaceRequestList _RequestList;

        // Constructor
        public PelbemexCI5344_Digi(byte SlaveAddress, InterfaceRequestList RequestList)
        {
            // data_valid stays false until Process decodes a first good read.
            id = OEM_Info.OEM.CI5344_Digi;
            
            data_valid = false;

            // Perform initialisations
            data = new ci5344_digi_t();
            caldata = new ci5344_digi_cal_t();
            unlockdata = new ci5344_digi_unlock_t();

            _SlaveAddress = SlaveAddress;
            _RequestList = RequestList;

            // Buffers are allocated once here because every queued request is built around these
            // same arrays.
            _ReadData = new byte[ci5344_digi_memory_size];
            _WriteData = new byte[ci5344_digi_memory_size];

            _CalReadData = new byte[ci5344_digi_cal_memory_size];
            _CalWriteData = new byte[ci5344_digi_cal_memory_size];

            _UnlockReadData = new byte[ci5344_digi_unlock_memory_size];
            // The unlock value is fixed at construction and is sent as one register by the request
            // below.
            _UnlockWriteData = new byte[] {0xCA, 0xCA};

            // Unlock
            InterfaceRequest iRequest1 = new InterfaceRequest();
            // An MB_MW request fills both halves: a read of quantity1 registers from address1 into
            // data1 at index1, and a write of quantity2 registers from data2 at index2 to
            // address2.
            iRequest1.command    = (byte)Interface_Commands.MB_MW;
            iRequest1.slave      = SlaveAddress;

            iRequest1.address1   = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.data1      = _ReadData;
            iRequest1.index1     = (UInt16)ci5344_digi_index_t.iSenType;
            // 23 registers covers addresses 0 to 22, aSenType through aError, filling all 46 bytes
            // of _ReadData.
            iRequest1.quantity1  = 23; // n registers
            iRequest1.address2   = (UInt16)ci5344_digi_unlock_address_t.aMode;
            iRequest1.data2      = _UnlockWriteData;
            iRequest1.index2     = (UInt16)ci5344_digi_unlock_index_t.iMode; 
            iRequest1.quantity2  = 1;

            // Process runs when this request finishes, so the main-block read that rides along
            // with the unlock also updates data.
            iRequest1.onfinish  = Process;
            // repeat false makes this a one-shot request; it goes in with InsertNext, while the
            // repeating reads below use InsertAtEnd.
            iRequest1.repeat    = false;
            iRequest1.attempt   = 0;
            _RequestList.InsertNext(iRequest1);

            // Read
            InterfaceRequest iRequest2 = new InterfaceRequest();
            iRequest2.command    = (byte)Interface_Commands.MB_RD;
            iRequest2.slave      = SlaveAddress;

            iRequest2.address1   = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest2.data1      = _ReadData;
            iRequest2.index1     = (UInt16)ci5344_digi_index_t.iSenType;
            iRequest2.quantity1  = 23; // n registers

            iRequest2.onfinish  = Process;
            // Repeating read of all 23 main registers, decoded by Process after each pass.
            iRequest2.repeat    = true;
            iRequest2.attempt   = 0;
            _RequestList.InsertAtEnd(iRequest2);

            // Read Calibration data
            InterfaceRequest iRequest3 = new InterfaceRequest();
            iRequest3.command   = (byte)Interface_Commands.MB_RD;
            iRequest3.slave     = SlaveAddress;

            iRequest3.address1  = (UInt16)ci5344_digi_cal_address_t.aV_OTS1;
            iRequest3.data1     = _CalReadData;
            iRequest3.index1    = (UInt16)ci5344_digi_cal_index_t.iV_OTS1;
            // 26 registers = 13 values * 2 registers each, matching the 52-byte _CalReadData.
            iRequest3.quantity1 = 26; // n registers

            // ProcessCal decodes this block instead of Process because it holds 32-bit values at
            // different offsets.
            iRequest3.onfinish  = ProcessCal;
            iRequest3.repeat    = true;
            iRequest3.attempt   = 0;
            _RequestList.InsertAtEnd(iRequest3);

            _CopyAlarms();
        }

        ~PelbemexCI5344_Digi()
        {
            // On finalization, drops the queued requests for this slave address from the shared
            // list, then releases the buffers.
            _RequestList.RemoveSlave(_SlaveAddress);
            _ReadData = null;
            _WriteData = null;

            _CalReadData = null;
            _CalWriteData = null;

            _UnlockReadData = null;
            _UnlockWriteData = null;
        }
         
        /// <summary>
        /// Returns the live read buffer itself, so a caller sees the raw bytes change as later
        /// reads overwrite them.
        /// </summary>
        public byte[] GetReadDataAddress()
        {
            return _ReadData;
        }

        // ==================
        //  Public Functions
        // ==================
        protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
        {
            // Emissivity is scaled by 10000, rounded and stored low byte first, e.g. 0.95 gives
            // 9500 = 0x251C, written as 0x1C then 0x25.
            _WriteData[(int)ci5344_digi_index_t.iEmissivity]     = (byte)((UInt16)Math.Round(Emissivity * 10000));
            _WriteData[(int)ci5344_digi_index_t.iEmissivity + 1] = (byte)(((UInt16)Math.Round(Emissivity * 10000))>>8);

            // Reflected temperature is scaled by 10, rounded and stored as a signed 16-bit
            // two's-complement value, e.g. -5.3 gives -53 = 0xFFCB, written as 0xCB then 0xFF;
            // Process reverses this.
            _WriteData[(int)ci5344_digi_index_t.iReflectedTemp]     = (byte)((UInt16)(Int16)(Math.Round(ReflectedTemp*10,0)));
            _WriteData[(int)ci5344_digi_index_t.iReflectedTemp + 1] = (byte)(((UInt16)(Int16)(Math.Round(ReflectedTemp*10,0))) >> 8);

            // The on/off flag fills a whole register: 1 when enabled, 0 when disabled.
            if (ReflectedTempEnable)
            {
                _WriteData[(int)ci5344_digi_index_t.iReflectedOnOff]        = 0x01;
                _WriteData[(int)ci5344_digi_index_t.iReflectedOnOff + 1]    = 0x00;
            }
            else
            {
                _WriteData[(int)ci5344_digi_index_t.iReflectedOnOff]        = 0x00;
                _WriteData[(int)ci5344_digi_index_t.iReflectedOnOff + 1]    = 0x00;
            }

            // Writes 3 consecutive registers from aReflectedOnOff (6), namely ReflectedOnOff,
            // ReflectedTemp and Emissivity, taken from _WriteData offsets 12, 14 and 16; the same
            // request reads the full main block back into _ReadData.
            InterfaceRequest iRequest1          = new InterfaceRequest();
            iRequest1.slave                     = _SlaveAddress;
            iRequest1.command                   = (byte)Interface_Commands.MB_MW;
            iRequest1.address1                  = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                    = 0;
            iRequest1.data1                     = _ReadData;
            iRequest1.quantity1                 = 23;
            iRequest1.data2                     = _WriteData;
            iRequest1.index2                    = (UInt16)ci5344_digi_index_t.iReflectedOnOff;
            iRequest1.address2                  = (UInt16)ci5344_digi_address_t.aReflectedOnOff;
            iRequest1.quantity2                 = 3;
            iRequest1.repeat                    = false;
            iRequest1.attempt                   = 0;
            _RequestList.InsertNext(iRequest1);
        }

        protected void WriteTransmissivity(float Transmissivity)
        {
            // The plain cast drops the fraction, e.g. 0.12345 * 10000 = 1234.5 gives 1234 =
            // 0x04D2.
            _WriteData[(int)ci5344_digi_index_t.iTransmissivity] = (byte)((UInt16)(Transmissivity * 10000));
            _WriteData[(int)ci5344_digi_index_t.iTransmissivity + 1] = (byte)(((UInt16)(Transmissivity * 10000)) >> 8);

            // Writes only the Transmissivity register (9) from offset 18 and reads back the main
            // block.
            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _WriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_index_t.iTransmissivity;
            iRequest1.address2              = (UInt16)ci5344_digi_address_t.aTransmissivity;
            iRequest1.quantity2             = 1;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        public void WriteSerialNo_FOV(byte sentype, byte fov, UInt32 serialno)
        {
            // SenType and FOV each fill a whole register with a zero high byte; the byte
            // parameters keep them at 255 or below.
            _WriteData[((int)ci5344_digi_index_t.iSenType) + 0] = sentype;
            _WriteData[((int)ci5344_digi_index_t.iSenType) + 1] = 0;
            _WriteData[((int)ci5344_digi_index_t.iSenType) + 2] = fov;
            _WriteData[((int)ci5344_digi_index_t.iSenType) + 3] = 0;

            // The serial number is stored least significant byte first across registers 2 and 3,
            // e.g. 0x12345678 gives 78 56 34 12 at offsets 4 to 7, the order Process reads it back
            // in.
            _WriteData[((int)ci5344_digi_index_t.iSerialNo) + 0] = (byte)(serialno);
            _WriteData[((int)ci5344_digi_index_t.iSerialNo) + 1] = (byte)(serialno >> 8);
            _WriteData[((int)ci5344_digi_index_t.iSerialNo) + 2] = (byte)(serialno >> 16);
            _WriteData[((int)ci5344_digi_index_t.iSerialNo) + 3] = (byte)(serialno >> 24);

            // Writes 4 registers starting at aSenType: SenType, SenFOV and both SerialNo
            // registers.
            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _WriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_index_t.iSenType;
            iRequest1.address2              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.quantity2             = 4;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        protected void WriteTemperatureRange(float T_Low, float T_High)
        {
        }

        public void WriteDCC(float DACA_Lo, float DACA_Hi)
        {
            // BitConverter.GetBytes uses the host's byte order, and ProcessCal decodes with
            // BitConverter too, so values round-trip on the same machine.
            Byte[] loBytes = BitConverter.GetBytes(DACA_Lo);
            Byte[] hiBytes = BitConverter.GetBytes(DACA_Hi);

            // DACA_Lo and DACA_Hi are adjacent 4-byte values at offsets 24 and 28, so one
            // 4-register write from 0x9C covers both.
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Lo] = loBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Lo+1] = loBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Lo+2] = loBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Lo+3] = loBytes[3];

            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Hi] = hiBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Hi + 1] = hiBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Hi + 2] = hiBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACA_Hi + 3] = hiBytes[3];

            // The read half of this request fetches the main block, so caldata picks up the new
            // values only after the next successful repeating calibration read.
            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _CalWriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_cal_index_t.iDACA_Lo;
            iRequest1.address2              = (UInt16)ci5344_digi_cal_address_t.aDACA_Lo;
            iRequest1.quantity2             = 4;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        public void WriteDCC2(float DACB_Lo, float DACB_Hi)
        {
            Byte[] loBytes = BitConverter.GetBytes(DACB_Lo);
            Byte[] hiBytes = BitConverter.GetBytes(DACB_Hi);

            // Same layout as WriteDCC, shifted to offsets 32 and 36 and registers 0xA0 to 0xA3.
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Lo  ] = loBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Lo+1] = loBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Lo+2] = loBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Lo+3] = loBytes[3];

            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Hi  ] = hiBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Hi+1] = hiBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Hi+2] = hiBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iDACB_Hi+3] = hiBytes[3];

            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _CalWriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_cal_index_t.iDACB_Lo;
            iRequest1.address2              = (UInt16)ci5344_digi_cal_address_t.aDACB_Lo;
            iRequest1.quantity2             = 4;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        public void WriteCalibration(float Gain, float Offset)
        {
            Byte[] GainBytes   = BitConverter.GetBytes(Gain);
            Byte[] OffsetBytes = BitConverter.GetBytes(Offset);

            // Gain at offset 12 and Offset at 16 are adjacent, so a single 4-register write from
            // 0x96 sends both.
            _CalWriteData[(int)ci5344_digi_cal_index_t.iGain] = GainBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iGain + 1] = GainBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iGain + 2] = GainBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iGain + 3] = GainBytes[3];
           
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOffset] = OffsetBytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOffset + 1] = OffsetBytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOffset + 2] = OffsetBytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOffset + 3] = OffsetBytes[3];

            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = (UInt16)ci5344_digi_cal_index_t.iV_OTS1;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _CalWriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_cal_index_t.iGain;
            iRequest1.address2              = (UInt16)ci5344_digi_cal_address_t.aGain;
            iRequest1.quantity2             = 4;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }


        public void WriteMode(PelbemexModbusDevice.mode_t NewMode)
        {
            // The mode is sent as a 32-bit value over two registers, matching ProcessCal, which
            // reads it with ToUInt32 at offset 40.
            Byte[] bytes = BitConverter.GetBytes((UInt32)NewMode);

            _CalWriteData[(int)ci5344_digi_cal_index_t.iOutputMode] = bytes[0];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOutputMode + 1] = bytes[1];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOutputMode + 2] = bytes[2];
            _CalWriteData[(int)ci5344_digi_cal_index_t.iOutputMode + 3] = bytes[3];
            
            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _CalWriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_cal_index_t.iOutputMode;
            iRequest1.address2              = (UInt16)ci5344_digi_cal_address_t.aOutputMode;
            iRequest1.quantity2             = 2;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        protected void WriteProcessing(float AveragePeriod, float HoldPeriod, ProcessingType HoldMode)
        {
            // Set Hold mode bytes
            switch (HoldMode)
            { 
                // Any HoldMode other than HoldValley or HoldPeak, including HoldOff, writes 0.
                case ProcessingType.HoldOff:
                default:
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode] = 0x00;
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode + 1] = 0x00;
                    break;

                case ProcessingType.HoldValley:
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode] = 0x01;
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode + 1] = 0x00;
                    break;

                case ProcessingType.HoldPeak:
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode] = 0x02;
                    _WriteData[(int)ci5344_digi_index_t.iHoldMode + 1] = 0x00;
                    break;
            }

            // Set Average time bytes
            if (AveragePeriod == 0)
            {
                // A zero period is written as raw 1, which Process reads back as 0.1.
                _WriteData[(int)ci5344_digi_index_t.iAveragePeriod] = 0x01;
                _WriteData[(int)ci5344_digi_index_t.iAveragePeriod + 1] = 0x00;
            }
            else
            {
                // Other periods are scaled by 10 and truncated, e.g. 2.5 gives 25, stored as 0x19
                // then 0x00.
                _WriteData[(int)ci5344_digi_index_t.iAveragePeriod] = (byte)((UInt16)(((UInt16)(AveragePeriod * 10)) >> 0));
                _WriteData[(int)ci5344_digi_index_t.iAveragePeriod + 1] = (byte)((UInt16)(((UInt16)(AveragePeriod * 10)) >> 8));
            }

            // Set Hold time bytes
            if (HoldPeriod == 0)
            {
                // The hold period follows the same rules: zero becomes 1, and other values are
                // scaled by 10 and truncated.
                _WriteData[(int)ci5344_digi_index_t.iHoldPeriod] = 0x01;
                _WriteData[(int)ci5344_digi_index_t.iHoldPeriod + 1] = 0x00;
            }
            else
            {
                _WriteData[(int)ci5344_digi_index_t.iHoldPeriod] = (byte)((UInt16)(((UInt16)(HoldPeriod * 10)) >> 0));
                _WriteData[(int)ci5344_digi_index_t.iHoldPeriod + 1] = (byte)((UInt16)(((UInt16)(HoldPeriod * 10)) >> 8));
            }

            // Writes 3 registers from aHoldMode (12), namely HoldMode, HoldPeriod and
            // AveragePeriod, taken from offsets 24, 26 and 28.
            InterfaceRequest iRequest1      = new InterfaceRequest();
            iRequest1.slave                 = _SlaveAddress;
            iRequest1.command               = (byte)Interface_Commands.MB_MW;
            iRequest1.address1              = (UInt16)ci5344_digi_address_t.aSenType;
            iRequest1.index1                = 0;
            iRequest1.data1                 = _ReadData;
            iRequest1.quantity1             = 23;
            iRequest1.data2                 = _WriteData;
            iRequest1.index2                = (UInt16)ci5344_digi_index_t.iHoldMode;
            iRequest1.address2              = (UInt16)ci5344_digi_address_t.aHoldMode;
            iRequest1.quantity2             = 3;
            iRequest1.repeat                = false;
            iRequest1.attempt               = 0;
            _RequestList.InsertNext(iRequest1);
        }

        protected void WriteModbusAddress(byte ModbusAddress)
        {
            // The address goes into the low byte of register 4, with a zero high byte.
            _WriteData[(int)ci5344_digi_index_t.iModbusAddr] = ModbusAddress;
            _WriteData[(int)ci5344_digi_index_t.iModbusAddr + 1] = 0;

            // MB_WR carries only a write, with no read half; it is sent to the current
            // _SlaveAddress, which this method leaves unchanged.
            InterfaceRequest iRequest1  = new InterfaceRequest();
            iRequest1.slave             = _SlaveAddress;
            iRequest1.command           = (byte)Interface_Commands.MB_WR;
            iRequest1.data2             = _WriteData;
            iRequest1.index2            = (UInt16)ci5344_digi_index_t.iModbusAddr;
            iRequest1.address2          = (UInt16)ci5344_digi_address_t.aModbusAddr;
            iRequest1.quantity2         = 1;
            iRequest1.repeat            = false;
            iRequest1.attempt           = 0;
            _RequestList.InsertNext(iRequest1);
        }

        protected void WriteAlarmSettings(Alarm.AlNum AlarmNo, Alarm.AlType AlarmType, Alarm.AlResetType AlarmResetType, AlTemperature AlarmTemp, float Setpoint, float Hysteresis)
        {
        }

        protected void AcknowledgeAlarms()
        {
        }

        protected void ResetAlarms()
        {
        }

        protected bool VisibleAlarm(Alarm.AlNum Number)
        {
            return false;
        }

        protected bool RelayAlarm(Alarm.AlNum Number)
        {
            return false;
        }

        protected bool CheckAlarms()
        {
            return false;
        }

        // =============
        //  Get Access
        // =============
        public override object Get(string Name)
        {
            // Compares Name exactly and case-sensitively against each key in turn. Cleared
            // nullable fields come back as null, and an unknown name throws ArgumentException.
            if (Name.Equals("SenType"))
                return data.SenType;
            if (Name.Equals("SenFOV"))
                return data.SenFOV;
            if (Name.Equals("SerialNo"))
                return data.SerialNo;
            if (Name.Equals("ModbusAddr"))
                return data.ModbusAddr;
            if (Name.Equals("OutputType"))
                return data.OutputType;
            if (Name.Equals("ReflectedOnOff"))
                return data.ReflectedOnOff;
            if (Name.Equals("ReflectedTemp"))
                return data.ReflectedTemp;
            if (Name.Equals("Emissivity"))
                return data.Emissivity;
            if (Name.Equals("Transmissivity"))
                return data.Transmissivity;
            if (Name.Equals("T_Low"))
                return data.T_Low;
            if (Name.Equals("T_High"))
                return data.T_High;
            if (Name.Equals("HoldMode"))
                return data.HoldMode;
            if (Name.Equals("HoldPeriod"))
                return data.HoldPeriod;
            if (Name.Equals("AveragePeriod"))
                return data.AveragePeriod;
            if (Name.Equals("AverageTemp"))
                return data.AverageTemp;
            if (Name.Equals("MinTemp"))
                return data.MinTemp;
            if (Name.Equals("MaxTemp"))
                return data.MaxTemp;
            if (Name.Equals("FilteredTemp"))
                return data.FilteredTemp;
            // The Temperature key returns the value Process decodes from the unfiltered
            // temperature register.
            if (Name.Equals("Temperature"))
                return data.Temperature;
            if (Name.Equals("SensorTemp"))
                return data.SensorTemp;
            if (Name.Equals("CJTemp"))
                return data.CJTemp;
            if (Name.Equals("Error"))
                return data.Error;

            if (Name.Equals("V_OTS"))
                return caldata.V_OTS;
            if (Name.Equals("V_OTS2"))
                return caldata.V_OTS2;
            if (Name.Equals("kO"))
                return caldata.kO;
            if (Name.Equals("Gain"))
                return caldata.Gain;
            if (Name.Equals("Offset"))
                return caldata.Offset;
            if (Name.Equals("Revision"))
                return caldata.Revision;
            if (Name.Equals("DACA_Lo"))
                return caldata.DACA_Lo;
            if (Name.Equals("DACA_Hi"))
                return caldata.DACA_Hi;
            if (Name.Equals("DACB_Lo"))
                return caldata.DACB_Lo;
            if (Name.Equals("DACB_Hi"))
                return caldata.DACB_Hi;
            if (Name.Equals("OutputMode"))
                return caldata.OutputMode;
            if (Name.Equals("FailCount"))
                return caldata.FailCount;
            if (Name.Equals("SuccessCount"))
                return caldata.SuccessCount;

            if (Name.Equals("AL1SP"))
                return data.AL1SP;
            if (Name.Equals("AL1HYS"))
                return data.AL1HYS;
            if (Name.Equals("AL2SP"))
                return data.AL2SP;
            if (Name.Equals("AL2HYS"))
                return data.AL2HYS;
            if (Name.Equals("AL1STA0"))
                return data.AL1STA0;
            if (Name.Equals("AL2STA0"))
                return data.AL2STA0;

            // Range limits come from the class constants, returned boxed as float.
            if (Name.Equals("RangeMin"))
                return RangeMin;
            if (Name.Equals("RangeMax"))
                return RangeMax;

            throw new System.ArgumentException("Parameter does not exist", "Name");
        }

        // ==============
        //  Do commands
        // ==============
        public override object Command(string command, params object[] args) 
        {
            // Dispatches on the exact command string. Each argument is unboxed to the exact
            // parameter type, so a boxed double where a float is expected, or an int where a byte
            // is expected, throws InvalidCastException.
            if (string.Equals(command, "WriteCompensation"))
            {
                // Write commands return null as soon as the request is queued, before any reply
                // from the device.
                WriteCompensation((float)args[0], (float)args[1], (bool)args[2]);
                return null;
            }
            else if (string.Equals(command, "WriteTransmissivity"))
            {
                WriteTransmissivity((float)args[0]);
                return null;
            }
            else if (string.Equals(command, "WriteSerialNo_FOV"))
            {
                WriteSerialNo_FOV((byte)args[0], (byte)args[1], (UInt32)args[2]);
                return null;
            }
            else if (string.Equals(command, "WriteTemperatureRange"))
            {
                WriteTemperatureRange((float)args[0], (float)args[1]);
                return null;
            }
            else if (string.Equals(command, "WriteDCC"))
            {
                WriteDCC((float)args[0], (float)args[1]);
                return null;
            }
            else if (string.Equals(command, "WriteDCC2"))
            {
                WriteDCC2((float)args[0], (float)args[1]);
                return null;
            }
            else if (string.Equals(command, "WriteCalibration"))
            {
                WriteCalibration((float)args[0], (float)args[1]);
                return null;
            }
            else if (string.Equals(command, "WriteMode"))
            {
                WriteMode((PelbemexModbusDevice.mode_t)args[0]);
                return null;
            }
            else if (string.Equals(command, "WriteProcessing"))
            {
                WriteProcessing((float)args[0], (float)args[1], (ProcessingType)args[2]);
                return null;
            }
            else if (string.Equals(command, "WriteModbusAddress"))
            {
                WriteModbusAddress((byte)args[0]);
                return null;
            }
            else if (string.Equals(command, "WriteAlarmSettings"))
            {
                WriteAlarmSettings((Alarm.AlNum)args[0], (Alarm.AlType)args[1], (Alarm.AlResetType)args[2], (AlTemperature)args[3], (float)args[4], (float)args[5]);
                return null;
            }
            else if (string.Equals(command, "AcknowledgeAlarms"))
            {
                AcknowledgeAlarms();
                return null;
            }
            else if (string.Equals(command, "ResetAlarms"))
            {
                ResetAlarms();
                return null;
            }
            else if (string.Equals(command, "VisibleAlarms"))
            {
                // The command keys VisibleAlarms and RelayAlarms are plural while the methods they
                // call are singular; these commands return a boxed bool.
                return VisibleAlarm((Alarm.AlNum)args[0]);
            }
            else if (string.Equals(command, "RelayAlarms"))
            {
                return RelayAlarm((Alarm.AlNum)args[0]);
            }
            else if (string.Equals(command, "CheckAlarms"))
            {
                return CheckAlarms();
            }


            // An unknown command throws ArgumentException, with the command text passed as the
            // parameter name.
            throw new System.ArgumentException("Invalid command", command);     // Unknown command
        }

        // ==========
        //  Privates
        // ==========
        protected UInt32 ProcessWrite(UInt32 arg)
        {
            if (_RequestList.FailCount() >= 5)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Callback for the main-block requests; arg is ignored and it always returns 0. With no
        /// queue failures it decodes every register from _ReadData low byte first. With 1 to 9
        /// failures it leaves data unchanged, and from 10 failures on it clears data and marks it
        /// invalid.
        /// </summary>
        protected override UInt32 Process(UInt32 arg)
        {
            if (_RequestList.FailCount() == 0)
            {
                // Unsigned registers combine as high << 8 plus low, e.g. bytes 0x2C, 0x01 give
                // 0x012C = 300.
                data.SenType         = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iSenType + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iSenType]);
                data.SenFOV          = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iSenFOV + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iSenFOV]);
                // SerialNo takes the byte at offset 7 as most significant, matching the order
                // WriteSerialNo_FOV writes.
                data.SerialNo        = (UInt32)((_ReadData[(int)ci5344_digi_index_t.iSerialNo + 3] << 24) + (_ReadData[(int)ci5344_digi_index_t.iSerialNo + 2] << 16) + (_ReadData[(int)ci5344_digi_index_t.iSerialNo + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iSerialNo]);
                data.ModbusAddr      = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iModbusAddr + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iModbusAddr]);
                data.OutputType      = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iOutputType + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iOutputType]);
                data.ReflectedOnOff  = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iReflectedOnOff + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iReflectedOnOff]);
                // Signed values pass through Int16 before scaling, e.g. 0xCB, 0xFF give 0xFFCB =
                // -53, then /10 gives -5.3.
                data.ReflectedTemp   = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iReflectedTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iReflectedTemp]))/10;
                // Emissivity and transmissivity divide by 10000, e.g. 9500 gives 0.95.
                data.Emissivity      = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iEmissivity + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iEmissivity]))/10000;
                data.Transmissivity  = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iTransmissivity + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iTransmissivity]))/10000;
                data.T_Low           = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iT_Low + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iT_Low]))/10;
                data.T_High          = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iT_High + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iT_High]))/10;
                data.HoldMode        = (ProcessingType)((_ReadData[(int)ci5344_digi_index_t.iHoldMode + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iHoldMode]);
                data.HoldPeriod      = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iHoldPeriod + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iHoldPeriod]))/10;
                data.AveragePeriod   = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iAveragePeriod + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iAveragePeriod]))/10;
                data.AverageTemp     = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iAverageTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iAverageTemp]))/10;
                data.MinTemp         = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iMinTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iMinTemp]))/10;
                data.MaxTemp         = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iMaxTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iMaxTemp]))/10;
                data.FilteredTemp    = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iFilteredTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iFilteredTemp]))/10;
                // Temperature is taken from the unfiltered register, not from FilteredTemp.
                data.Temperature     = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iUnfilteredTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iUnfilteredTemp]))/10;
                data.SensorTemp      = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iSensorTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iSensorTemp]))/10;
                data.CJTemp          = ((float)(Int16)((_ReadData[(int)ci5344_digi_index_t.iCJTemp + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iCJTemp]))/10;
                data.Error           = (UInt16)((_ReadData[(int)ci5344_digi_index_t.iError + 1] << 8) + _ReadData[(int)ci5344_digi_index_t.iError]);
                // Set only here, after every field has been decoded.
                data_valid           = true;
            }
            else if (_RequestList.FailCount() >= 10)
            {
                // Counts and codes reset to 0 and measured values to null, so Get returns null for
                // them rather than stale readings.
                data.SenType            = 0;
                data.SenFOV             = 0;
                data.SerialNo           = 0;
                data.ModbusAddr         = 0;
                data.OutputType         = 0;
                data.ReflectedOnOff     = 0;
                data.ReflectedTemp      = null;
                data.Emissivity         = null;
                data.Transmissivity     = null;
                data.T_Low              = null;
                data.T_High             = null;
                data.HoldMode           = ProcessingType.HoldOff;
                data.HoldPeriod         = null;
                data.AveragePeriod      = null;
                data.AverageTemp        = null;
                data.MinTemp            = null;
                data.MaxTemp            = null;
                data.FilteredTemp       = null;
                data.Temperature        = null;
                data.SensorTemp         = null;
                data.CJTemp             = null;
                data.Error              = 0;
                data_valid              = false; 
            }

            return 0;
        }

        /// <summary>
        /// Applies the same failure rule as Process to the calibration block: decode on zero
        /// failures, keep old values for 1 to 9, clear from 10. Each value is read with
        /// BitConverter in host byte order, mirroring the GetBytes calls in the write methods; arg
        /// is ignored.
        /// </summary>
        protected UInt32 ProcessCal(UInt32 arg)
        {
            if (_RequestList.FailCount() == 0)
            {
                // Offsets run from 0 to 48 in steps of 4 and must match ci5344_digi_cal_index_t.
                caldata.V_OTS           = BitConverter.ToSingle(_CalReadData,  0);
                caldata.V_OTS2          = BitConverter.ToSingle(_CalReadData,  4);
                caldata.kO              = BitConverter.ToSingle(_CalReadData,  8);
                caldata.Gain            = BitConverter.ToSingle(_CalReadData, 12);
                caldata.Offset          = BitConverter.ToSingle(_CalReadData, 16);
                caldata.Revision        = BitConverter.ToSingle(_CalReadData, 20);
                caldata.DACA_Lo         = BitConverter.ToSingle(_CalReadData, 24);
                caldata.DACA_Hi         = BitConverter.ToSingle(_CalReadData, 28);
                caldata.DACB_Lo         = BitConverter.ToSingle(_CalReadData, 32);
                caldata.DACB_Hi         = BitConverter.ToSingle(_CalReadData, 36);
                // The raw 32-bit value is cast through int to the enum without a range check, so
                // an unknown number becomes an unnamed mode_t value.
                caldata.OutputMode      = (PelbemexModbusDevice.mode_t)(int)BitConverter.ToUInt32(_CalReadData, 40);
                caldata.FailCount       = BitConverter.ToUInt32(_CalReadData, 44);
                caldata.SuccessCount    = BitConverter.ToUInt32(_CalReadData, 48);
            }
            else if (_RequestList.FailCount() >= 10)
            {
                caldata.V_OTS           = null;
                caldata.V_OTS2          = null;
                caldata.kO              = null;
                caldata.Gain            = null;
                caldata.Offset          = null;
                caldata.Revision        = null;
                caldata.DACA_Lo         = null;
                caldata.DACA_Hi         = null;
                caldata.DACB_Lo         = null;
                caldata.DACB_Hi         = null;
                // OutputMode falls back to the enum value 0, and the device counters to zero.
                caldata.OutputMode      = 0;
                caldata.FailCount       = 0;
                caldata.SuccessCount    = 0;
            }

            return 0;
        }

        // ==========
        //  Routines
        // ==========
        protected bool _CopyAlarms()
        {
            return false;
        }
    }
}

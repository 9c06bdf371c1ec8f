/*
 * Drives one fibre-optic temperature sensor at a given Modbus slave address by queuing requests on
 * a shared InterfaceRequestList and decoding the replies into data and caldata. The constructor
 * queues an unlock write, then two block reads marked repeat: registers 0 to 27 into _ReadData and
 * registers 144 to 161 into _CalReadData. Their onfinish callbacks, Process and ProcessCal, decode
 * those buffers according to the list's fail count. Write methods pack values into _WriteData or
 * _CalWriteData and queue one-shot writes through QueueWrite. Callers reach readings by name
 * through Get and actions through Command, and the finalizer asks the list to drop this slave's
 * requests.
 */
using System;

namespace RalsaRo
{
    class PelbemexFibreMini : PelbemexModbusDevice
    {
        // constants
        private const float RangeMin = 250f;
        private const float RangeMax = 2000f;

        // memory sizes
        private const int fibremini_memory_size = 56;
        private const int fibremini_cal_memory_size = 36;
        /// <summary>
        /// One register, written once by the constructor.
        /// </summary>
        private const int fibremini_unlock_memory_size = 2;

        // data buffers
        protected byte[] _ReadData;
        protected byte[] _WriteData;
        protected byte[] _CalReadData;
        protected byte[] _CalWriteData;
        protected byte[] _UnlockReadData;
        protected byte[] _UnlockWriteData;

        // registers
        public enum fibremini_index_t
        {
            iSensorType = 0,
            iSensorFOV = 2,
            iSerialNo = 4,
            iFibreLength = 8,
            iModbusAddress = 10,
            iReflectedOnOff = 12,
            iReflectedTemp = 14,
            iEmissivity = 16,
            iT_Low = 18,
            iT_High = 20,
            iLaserOnOff = 22,
            iAL1SP = 24,
            iAL1HYS = 26,
            iAL1STA0 = 28,
            iAL2STA0 = 30,
            iAL2SP = 32,
            iAL2HYS = 34,
            iHoldMode = 36,
            iHoldPeriod = 38,
            iAveragePeriod = 40,
            iAverageTemp = 42,
            iMinTemp = 44,
            iMaxTemp = 46,
            iFilteredTemp = 48,
            iUnfilteredTemp = 50,
            iSensorTemp = 52,
            iError = 54
        };

        /// <summary>
        /// Modbus register numbers of the main block; SerialNo spans registers 2 and 3, which is
        /// why FibreLength starts at 4.
        /// </summary>
        public enum fibremini_address_t
        {
            aSensorType = 0,
            aSensorFOV = 1,
            aSerialNo = 2,
            aFibreLength = 4,
            aModbusAddress = 5,
            aReflectedOnOff = 6,
            aReflectedTemp = 7,
            aEmissivity = 8,
            aT_Low = 9,
            aT_High = 10,
            aLaserOnOff = 11,
            aAL1SP = 12,
            aAL1HYS = 13,
            aAL1STA0 = 14,
            aAL2STA0 = 15,
            aAL2SP = 16,
            aAL2HYS = 17,
            aHoldMode = 18,
            aHoldPeriod = 19,
            aAveragePeriod = 20,
            aAverageTemp = 21,
            aMinTemp = 22,
            aMaxTemp = 23,
            aFilteredTemp = 24,
            aUnfilteredTemp = 25,
            aSensorTemp = 26,
            aError = 27
        };

        /// <summary>
        /// Byte offsets in the calibration buffers, each twice the register's distance from 144:
        /// aGain 150 gives (150 - 144) × 2 = 12. Each field is four bytes, so it can hold a float.
        /// </summary>
        public enum fibremini_cal_index_t
        {
            //cal read
            iV_OTS1 = 0,
            iVoltage2 = 4,
            ikO = 8,
            iGain = 12,
            iOffset = 16,
            iRevision = 20,
            iDAC_LO = 24,
            iDAC_HI = 28,
            iOutputMode = 32
        };

        /// <summary>
        /// Register numbers of the calibration block; each field spans two registers, so the nine
        /// fields cover 144 to 161.
        /// </summary>
        public enum fibremini_cal_address_t
        {
            aV_OTS1 = 144,
            aVoltage2 = 146,
            akO = 148,
            aGain = 150,
            aOffset = 152,
            aRevision = 154,
            aDAC_LO = 156,
            aDAC_HI = 158,
            aOutputMode = 160
        };

        /// <summary>
        /// Offset of the mode word in the unlock buffers.
        /// </summary>
        public enum fibremini_unlock_index_t
        {
            iMode = 0
        };

        /// <summary>
        /// Register the constructor's unlock write targets.
        /// </summary>
        public enum fibremini_unlock_address_t
        {
            aMode = 128
        };

        /// <summary>
        /// A single unlock mode word initialised to 0; this class never creates one.
        /// </summary>
        public class fibremini_unlock_t
        {
            public UInt16 Mode;

            public fibremini_unlock_t()
            {
                Mode = 0;
            }
        };

        // struct primary read instance
        public fibremini_t data;

        // struct Calibration information instance
        public fibremini_cal_t caldata;

        // Request list pointer
        protected InterfaceRequestList _RequestList;

        //constructor
        public PelbemexFibreMini(byte SlaveAddress, InterfaceRequestList RequestList) 
        {
            // Readings count as invalid until Process decodes a first read with no failures.
            id = OEM_Info.OEM.FibreMini;
            data_valid = false;

            data = new fibremini_t();
            caldata = new fibremini_cal_t();

            // Kept for QueueWrite, which tags every write with it, and for the finalizer.
            _SlaveAddress = SlaveAddress;
            _RequestList = RequestList;

            //read buffer
            _ReadData = new byte[fibremini_memory_size]; // 0 - 55
            _WriteData = new byte[fibremini_memory_size]; // 0 - 55

            _CalReadData = new byte[fibremini_cal_memory_size]; // 0 - 35
            _CalWriteData = new byte[fibremini_cal_memory_size]; // 0 - 35

            _UnlockReadData = new byte[fibremini_unlock_memory_size];
            // Fixed two-byte payload for the single unlock register, sent as given.
            _UnlockWriteData = new byte[2] { 0xCA, 0xCA };

            //unlock the sensor 
            InterfaceRequest req = new InterfaceRequest();
            // Unlock request: one register from offset 0 of _UnlockWriteData, not repeated, and
            // placed with InsertNext while the reads go in with InsertAtEnd. Its completion is
            // also handled by Process.
            req.command = (byte)Interface_Commands.MB_MW;
            req.slave = SlaveAddress;
            req.address2 = (ushort)fibremini_unlock_address_t.aMode;
            req.data2 = _UnlockWriteData;
            req.index2 = (ushort)fibremini_unlock_index_t.iMode;
            req.quantity2 = 1;
            req.onfinish = new InterfaceRequestFunction(Process);
            req.repeat = false;
            req.attempt = 0;
            RequestList.InsertNext(req);

            //read 0 - 27 
            req = new InterfaceRequest();
            // Main block read, which fills _ReadData from offset 0 and is marked repeat; each
            // completion runs Process.
            req.command = (byte)Interface_Commands.MB_RD;
            req.slave = SlaveAddress;
            req.address1 = (ushort)fibremini_address_t.aSensorType;
            req.data1 = _ReadData;
            req.index1 = (ushort)fibremini_index_t.iSensorType;
            // 56 / 2 = 28 registers, so addresses 0 to 27 in a single request.
            req.quantity1 = (ushort)(fibremini_memory_size / 2);
            req.onfinish = new InterfaceRequestFunction(Process);
            req.repeat = true;
            req.attempt = 0;
            RequestList.InsertAtEnd(req);

            //read 144 - 161
            req = new InterfaceRequest();
            // Calibration read: 18 registers from 144 into _CalReadData, also marked repeat and
            // decoded by ProcessCal.
            req.command = (byte)Interface_Commands.MB_RD;
            req.slave = SlaveAddress;
            req.address1 = (ushort)fibremini_cal_address_t.aV_OTS1;
            req.data1 = _CalReadData;
            req.index1 = (ushort)fibremini_cal_index_t.iV_OTS1;
            req.quantity1 = (ushort)(fibremini_cal_memory_size / 2);
            req.onfinish = new InterfaceRequestFunction(ProcessCal);
            req.repeat = true;
            req.attempt = 0;
            RequestList.InsertAtEnd(req);
        }

        ~PelbemexFibreMini()
        {
            // Runs only when the garbage collector finalizes the object. It asks the shared list
            // to remove requests by slave address rather than by object.
            _RequestList.RemoveSlave(_SlaveAddress);
            _ReadData = null;
            _WriteData = null;
            _CalReadData = null;
            _CalWriteData = null;
        }

        /// <summary>
        /// Returns the live receive buffer rather than a copy, so the caller sees each later read
        /// as it lands, and Process sees any change the caller makes.
        /// </summary>
        public byte[] GetReadDataAddress()
        {
            return _ReadData;
        }
        
        /* ----------- */
        /* write data  */
        /* ----------- */
        /// <summary>
        /// Queues a one-shot write of quantity registers from data[index] (low byte first) to
        /// address.
        /// </summary>
        protected void QueueWrite(byte[] data, int index, ushort address, ushort quantity)
        {
            // Writes use the 2-suffixed request fields, as the unlock does, while reads use the
            // 1-suffixed ones. index is the byte offset in data where the first register starts,
            // and quantity is the register count. Completion runs ProcessWrite.
            InterfaceRequest req = new InterfaceRequest();
            req.command = (byte)Interface_Commands.MB_MW;
            req.slave = _SlaveAddress;
            req.address2 = address;
            req.data2 = data;
            req.index2 = (ushort)index;
            req.quantity2 = quantity;
            req.onfinish = new InterfaceRequestFunction(ProcessWrite);
            req.repeat = false;
            req.attempt = 0;
            _RequestList.InsertNext(req);
        }

        /// <summary>
        /// Registers 6 to 8: reflected compensation on (1) or off (0), reflected temperature in
        /// tenths and emissivity in ten-thousandths.
        /// </summary>
        protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
        {
            // Rounds to tenths and passes through short so negative temperatures become two's
            // complement: -12.5 gives -125, stored as 0xFF83, low byte 0x83 then high byte 0xFF.
            ushort reflected = (ushort)(short)Math.Round(ReflectedTemp * 10.0f, 0);
            // Truncated rather than rounded; 0.5 becomes 5000, and Process divides by 10000 on the
            // way back.
            ushort emissivity = (ushort)(Emissivity * 10000.0f);
            // The flag fills the low byte and the high byte is zeroed, so the register reads back
            // as exactly 1 or 0.
            _WriteData[(int)fibremini_index_t.iReflectedOnOff] = (byte)(ReflectedTempEnable ? 1 : 0);
            _WriteData[(int)fibremini_index_t.iReflectedOnOff + 1] = 0;
            _WriteData[(int)fibremini_index_t.iReflectedTemp] = (byte)reflected;
            _WriteData[(int)fibremini_index_t.iReflectedTemp + 1] = (byte)(reflected >> 8);
            _WriteData[(int)fibremini_index_t.iEmissivity] = (byte)emissivity;
            _WriteData[(int)fibremini_index_t.iEmissivity + 1] = (byte)(emissivity >> 8);
            // Three registers, 6 through 8, go out in one request starting at byte offset 12.
            QueueWrite(_WriteData, (int)fibremini_index_t.iReflectedOnOff, (ushort)fibremini_address_t.aReflectedOnOff, 3);
        }

        /// <summary>
        /// Registers 0 to 3: sensor type, FOV, then the serial number low word first.
        /// </summary>
        public void WriteSerialNo_FOV(byte sentype, byte fov, uint serialno)
        {
            // Type and FOV each take a whole register with a zero high byte.
            _WriteData[(int)fibremini_index_t.iSensorType] = sentype;
            _WriteData[(int)fibremini_index_t.iSensorType + 1] = 0;
            _WriteData[(int)fibremini_index_t.iSensorFOV] = fov;
            _WriteData[(int)fibremini_index_t.iSensorFOV + 1] = 0;
            // BitConverter writes the serial in host byte order into offsets 4 to 7, and Process
            // reads those bytes back low byte first, so the two agree on a little-endian host.
            BitConverter.GetBytes(serialno).CopyTo(_WriteData, (int)fibremini_index_t.iSerialNo);
            // Four registers: type, FOV and the two serial registers 2 and 3.
            QueueWrite(_WriteData, (int)fibremini_index_t.iSensorType, (ushort)fibremini_address_t.aSensorType, 4);
        }

        /// <summary>
        /// Registers 9 and 10: the temperatures at 4 mA and 20 mA, in tenths.
        /// </summary>
        protected void WriteTemperatureRange(float T_Low, float T_High)
        {
            // Same tenths encoding as the reflected temperature: 1000 becomes 10000, which is
            // 0x2710, sent as 0x10 then 0x27. RangeMax 2000 gives 20000, which still fits in a
            // short.
            ushort low = (ushort)(short)Math.Round(T_Low * 10.0f, 0);
            ushort high = (ushort)(short)Math.Round(T_High * 10.0f, 0);
            _WriteData[(int)fibremini_index_t.iT_Low] = (byte)low;
            _WriteData[(int)fibremini_index_t.iT_Low + 1] = (byte)(low >> 8);
            _WriteData[(int)fibremini_index_t.iT_High] = (byte)high;
            _WriteData[(int)fibremini_index_t.iT_High + 1] = (byte)(high >> 8);
            // Two registers, 9 and 10, from byte offset 18.
            QueueWrite(_WriteData, (int)fibremini_index_t.iT_Low, (ushort)fibremini_address_t.aT_Low, 2);
        }

        public void WriteDCC(UInt16 DACA_Lo, UInt16 DACA_Hi)
        {
            
        }

        /// <summary>
        /// Registers 150 to 153: gain then offset, each a float, in the byte order ProcessCal reads.
        /// </summary>
        public void WriteCalibration(float Gain, float Offset)
        {
            // Gain fills offsets 12 to 15 and Offset fills 16 to 19 in host byte order; ProcessCal
            // reads them back with BitConverter.ToSingle at the same offsets.
            BitConverter.GetBytes(Gain).CopyTo(_CalWriteData, (int)fibremini_cal_index_t.iGain);
            BitConverter.GetBytes(Offset).CopyTo(_CalWriteData, (int)fibremini_cal_index_t.iOffset);
            // Four registers, two per float, starting at 150.
            QueueWrite(_CalWriteData, (int)fibremini_cal_index_t.iGain, (ushort)fibremini_cal_address_t.aGain, 4);
        }

        public void WriteMode(PelbemexModbusDevice.mode_t NewMode)
        {
            
        }

        /// <summary>
        /// Registers 18 to 20: hold mode (0 off, 1 valley, 2 peak), hold period and average period
        /// in tenths of a second; a period of 0 goes out as 1.
        /// </summary>
        protected void WriteProcessing(float AveragePeriod, float HoldPeriod, ProcessingType HoldMode)
        {
            // Seconds to tenths, truncated: 2.5 becomes 25, and 0 becomes 1, which Process reads
            // back as 0.1.
            ushort hold = HoldPeriod == 0 ? (ushort)1 : (ushort)(HoldPeriod * 10.0f);
            ushort average = AveragePeriod == 0 ? (ushort)1 : (ushort)(AveragePeriod * 10.0f);
            // The enum value fills the low byte with a zero high byte; Process reads the whole
            // register back into HoldMode.
            _WriteData[(int)fibremini_index_t.iHoldMode] = (byte)HoldMode;
            _WriteData[(int)fibremini_index_t.iHoldMode + 1] = 0;
            _WriteData[(int)fibremini_index_t.iHoldPeriod] = (byte)hold;
            _WriteData[(int)fibremini_index_t.iHoldPeriod + 1] = (byte)(hold >> 8);
            _WriteData[(int)fibremini_index_t.iAveragePeriod] = (byte)average;
            _WriteData[(int)fibremini_index_t.iAveragePeriod + 1] = (byte)(average >> 8);
            // Three registers, 18 through 20, from byte offset 36.
            QueueWrite(_WriteData, (int)fibremini_index_t.iHoldMode, (ushort)fibremini_address_t.aHoldMode, 3);
        }

        protected void WriteModbusAddress(byte ModbusAddress)
        {
        }

        /* Alarm Functions */
          
        protected void WriteAlarmSettings(Alarm.AlNum AlarmNo, Alarm.AlType AlarmType,
                                               Alarm.AlResetType AlarmResetType, AlTemperature AlarmTemp,
                                                float Setpoint, float Hysteresis)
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

        /// <summary>
        /// Compares the name exactly and case-sensitively, one test after another, and returns the
        /// field boxed. A null Name throws NullReferenceException from Name.Equals. Values are
        /// those left by the last Process or ProcessCal pass, and a nullable reading that was
        /// cleared comes back as null.
        /// </summary>
        public override object Get(string Name)
        {
            if (Name.Equals("ModbusAddr"))
                return data.ModbusAddr;
            if (Name.Equals("SenType"))
                return data.SenType;
            if (Name.Equals("SenFOV"))
                return data.SenFOV;
            if (Name.Equals("SerialNo"))
                return data.SerialNo;
            if (Name.Equals("FibreLength"))
                return data.FibreLength;
            if (Name.Equals("Temperature"))
                return data.Temperature;
            if (Name.Equals("SensorTemp"))
                return data.SensorTemp;
            if (Name.Equals("MaxTemp"))
                return data.MaxTemp;
            if (Name.Equals("MinTemp"))
                return data.MinTemp;
            if (Name.Equals("AverageTemp"))
                return data.AverageTemp;
            if (Name.Equals("FilteredTemp"))
                return data.FilteredTemp;
            if (Name.Equals("PCBTemp"))
                return data.PCBTemp;
            if (Name.Equals("ReflectedTemp"))
                return data.ReflectedTemp;
            if (Name.Equals("T_Low"))
                return data.T_Low;
            if (Name.Equals("T_High"))
                return data.T_High;
            if (Name.Equals("SystemStatus"))
                return data.SystemStatus;
            if (Name.Equals("AveragePeriod"))
                return data.AveragePeriod;
            if (Name.Equals("HoldPeriod"))
                return data.HoldPeriod;
            if (Name.Equals("Emissivity"))
                return data.Emissivity;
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
            if (Name.Equals("AL1STA1"))
                return data.AL1STA1;
            if (Name.Equals("AL2STA1"))
                return data.AL2STA1;
            if (Name.Equals("LaserOn"))
                return data.LaserOn;
            if (Name.Equals("DACA_Lo"))
                return caldata.DACA_Lo;
            if (Name.Equals("DACA_Hi"))
                return caldata.DACA_Hi;
            if (Name.Equals("Gain"))
                return caldata.Gain;
            if (Name.Equals("Offset"))
                return caldata.Offset;
            if (Name.Equals("kA"))
                return caldata.kA;
            if (Name.Equals("kO"))
                return caldata.kO;
            if (Name.Equals("Threshold"))
                return caldata.Threshold;
            if (Name.Equals("V_ATS"))
                return caldata.V_ATS;
            if (Name.Equals("V_OTS"))
                return caldata.V_OTS;
            if (Name.Equals("L_A"))
                return caldata.L_A;
            if (Name.Equals("L_O"))
                return caldata.L_O;
            if (Name.Equals("OutputMode"))
                return caldata.OutputMode;
            // The fixed range constants are served alongside the live readings.
            if (Name.Equals("RangeMin"))
                return RangeMin;
            if (Name.Equals("RangeMax"))
                return RangeMax;
            if (Name.Equals("ReflectedOnOff"))
                return data.ReflectedOnOff;
            if (Name.Equals("HoldMode"))
                return data.HoldMode;
            // Any name not matched above ends here.
            throw new ArgumentException("Parameter does not exist", "Name");
        }      

        /// <summary>
        /// Dispatches by exact name and unboxes args by position, so each argument must be boxed as
        /// exactly the listed type. A double where a float is expected, or an int where a byte is
        /// expected, throws InvalidCastException, and too few args throws IndexOutOfRangeException.
        /// Write commands return null after the call; unknown names throw ArgumentException.
        /// </summary>
        public override object Command(string command, params object[] args)
        {
            if (String.Equals(command, "WriteCompensation"))
            {
                WriteCompensation((float)args[0], (float)args[1], (Boolean)args[2]);
                return null;
            }
            if (String.Equals(command, "WriteSerialNo_FOV"))
            {
                WriteSerialNo_FOV((byte)args[0], (byte)args[1], (uint)args[2]);
                return null;
            }
            if (String.Equals(command, "WriteTemperatureRange"))
            {
                WriteTemperatureRange((float)args[0], (float)args[1]);
                return null;
            }            
            if (String.Equals(command, "WriteDCC"))
            {
                WriteDCC((UInt16)args[0], (UInt16)args[1]);
                return null;
            }
            if (String.Equals(command, "WriteCalibration"))
            {
                WriteCalibration((float)args[0], (float)args[1]);
                return null;
            }
            if (String.Equals(command, "WriteMode"))
            {
                WriteMode((mode_t)args[0]);
                return null;
            }
            if (String.Equals(command, "WriteProcessing"))
            {
                WriteProcessing((float)args[0], (float)args[1], (ProcessingType)args[2]);
                return null;
            }            
            if (String.Equals(command, "WriteModbusAddress"))
            {
                WriteModbusAddress((byte)args[0]);
                return null;
            }
            if (String.Equals(command, "WriteAlarmSettings"))
            {
                WriteAlarmSettings((Alarm.AlNum)args[0], (Alarm.AlType)args[1], (Alarm.AlResetType)args[2], (AlTemperature)args[3], (float)args[4], (float)args[5]);
                return null;
            }
            if (String.Equals(command, "AcknowledgeAlarms"))
            {
                AcknowledgeAlarms();
                return null;
            }
            if (String.Equals(command, "ResetAlarms"))
            {
                ResetAlarms();
                return null;
            }
            // These three return the called method's bool result, boxed.
            if (String.Equals(command, "VisibleAlarms"))
                return VisibleAlarm((Alarm.AlNum)args[0]);
            if (String.Equals(command, "RelayAlarms"))
                return RelayAlarm((Alarm.AlNum)args[0]);
            if (String.Equals(command, "CheckAlarms"))
                return CheckAlarms();
            throw new ArgumentException("Invalid command", command);
        }

        /// <summary>
        /// Completion handler for queued writes: it returns 1 once the list's fail count reaches 5
        /// and 0 below that, and touches no buffers or readings.
        /// </summary>
        protected UInt32 ProcessWrite(UInt32 arg)
        {
            if (_RequestList.FailCount() >= 5){
                return 1;
            }
            else return 0;
        }

        /// <summary>
        /// Decodes _ReadData only when the list's fail count is 0. With 1 to 9 failures the last
        /// decoded values stay as they are, and from 10 failures on the readings are cleared and
        /// data_valid becomes false. The return value is 0 in every case.
        /// </summary>
        protected override UInt32 Process(UInt32 arg)
        {           
            if (_RequestList.FailCount() == 0)
            {
                // Saves the alarm states from the previous decode before the new ones are read, so
                // afterwards STA1 holds the prior state and STA0 the new one.
                data.AL1STA1 = data.AL1STA0;
                data.AL2STA1 = data.AL2STA0;
                
                // Apply Read variables
                // registers 0 - 27
                data.ModbusAddr = (byte)(_ReadData[(UInt16)fibremini_index_t.iModbusAddress]);
                data.SenType = (byte)(_ReadData[(UInt16)fibremini_index_t.iSensorType]);
                // The serial spans offsets 4 to 7, low byte first: bytes 0x45, 0x23, 0x01, 0x00
                // give 0x00012345.
                data.SerialNo = (UInt32)(_ReadData[(UInt16)(fibremini_index_t.iSerialNo + 3)] << 24) +
                                    (UInt32)(_ReadData[(UInt16)(fibremini_index_t.iSerialNo + 2)] << 16) +
                                    (UInt32)(_ReadData[(UInt16)(fibremini_index_t.iSerialNo + 1)] << 8) +
                                    (UInt32)(_ReadData[(UInt16)(fibremini_index_t.iSerialNo)]);
                data.SenFOV = (byte)(_ReadData[(UInt16)(fibremini_index_t.iSensorFOV)]);
                // Each signed temperature is its register's two bytes as a little-endian Int16
                // divided by 10: 0x83 then 0xFF give -125, so -12.5. Temperature comes from the
                // unfiltered register at offset 50.
                data.Temperature = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iUnfilteredTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iUnfilteredTemp])) / 10;
                data.SensorTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iSensorTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iSensorTemp]))/10;
                data.MaxTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iMaxTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iMaxTemp]))/10;
                data.MinTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iMinTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iMinTemp])) / 10;
                data.AverageTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iAverageTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAverageTemp]))/10;
                data.FilteredTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iFilteredTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iFilteredTemp]))/10;
                data.PCBTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iSensorTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iSensorTemp]))/10;
                data.ReflectedTemp = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iReflectedTemp + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iReflectedTemp]))/10;
                data.T_Low = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iT_Low + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iT_Low]))/10;
                data.T_High = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iT_High + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iT_High]))/10;
                data.AL1SP = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iAL1SP + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAL1SP]))/10;
                data.AL1HYS = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iAL1HYS + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAL1HYS]))/10;
                data.AL2SP = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iAL2SP + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAL2SP]))/10;
                data.AL2HYS = (float)((Int16)((_ReadData[(UInt32)fibremini_index_t.iAL2HYS + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAL2HYS]))/10;
                // Periods are read unsigned, so 0xFFFF gives 6553.5 rather than a negative value.
                data.AveragePeriod = (float)((_ReadData[(UInt32)fibremini_index_t.iAveragePeriod + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iAveragePeriod]) / 10;
                data.HoldPeriod = (float)((_ReadData[(UInt32)fibremini_index_t.iHoldPeriod + 1] << 8) + _ReadData[(UInt32)fibremini_index_t.iHoldPeriod]) / 10;
                // Signed and scaled by 10000, so a register of 5000 reads as 0.5.
                data.Emissivity = (float)((Int16)((_ReadData[(UInt16)fibremini_index_t.iEmissivity + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iEmissivity])) / 10000;
                data.AL1STA0 = (UInt16)((_ReadData[(UInt16)fibremini_index_t.iAL1STA0 + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iAL1STA0]);
                data.AL2STA0 = (UInt16)((_ReadData[(UInt16)fibremini_index_t.iAL2STA0 + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iAL2STA0]);
                data.FibreLength = (UInt16)((_ReadData[(UInt16)fibremini_index_t.iFibreLength + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iFibreLength]);
                data.LaserOn = (UInt16)((_ReadData[(UInt16)fibremini_index_t.iLaserOnOff + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iLaserOnOff]);
                // Also refreshes V_OTS from the calibration buffer as it stands after the last
                // calibration read.
                caldata.V_OTS = BitConverter.ToSingle(_CalReadData, (Int16)fibremini_cal_index_t.iV_OTS1);
                // The whole register is cast to the enum, which is not range-checked, so an
                // unlisted number still becomes a ProcessingType value.
                data.HoldMode = (ProcessingType)((_ReadData[(UInt16)(fibremini_index_t.iHoldMode + 1)] << 8) + _ReadData[(UInt16)(fibremini_index_t.iHoldMode)]);
                data.ReflectedOnOff = (UInt16)((_ReadData[(UInt16)fibremini_index_t.iReflectedOnOff + 1] << 8) + _ReadData[(UInt16)fibremini_index_t.iReflectedOnOff]);

                // On the first good decode, the previous states are set equal to the new ones so
                // no state change appears.
                if (!data_valid)
                {
                    data.AL1STA1 = data.AL1STA0;
                    data.AL2STA1 = data.AL2STA0;
                }
                data_valid = true;
            }
            else if (_RequestList.FailCount() >= 10)
            {                
                // Ten or more failures clear the readings: nullable values become null, so Get
                // returns null for them, and integer fields become 0.
                data.ModbusAddr = 0;
                data.SenType = 0;
                data.SerialNo = 0;
                data.SenFOV = 0;
                data.Temperature = null;
                data.SensorTemp = null;
                data.MaxTemp = null;
                data.MinTemp = null;
                data.AverageTemp = null;
                data.FilteredTemp = null;
                data.PCBTemp = null;
                data.ReflectedTemp = null;
                data.T_Low = null;
                data.T_High = null;
                data.AL1SP = null;
                data.AL1HYS = null;
                data.AL2SP = null;
                data.AL2HYS = null;
                data.SystemStatus = 0;
                data.AveragePeriod = 0;
                data.HoldPeriod = 0;
                data.Emissivity = (float)0.0;
                data.AL1STA0 = 0;
                data.AL2STA0 = 0;
                caldata.V_OTS = null;

                // If data was already invalid, the previous states are zeroed to match; on the
                // first failing pass they keep their last good values.
                if (!data_valid)
                {
                    data.AL1STA1 = data.AL1STA0;
                    data.AL2STA1 = data.AL2STA0;
                }
                data_valid = false;
            }

            return 0x0000;
        }

        /// <summary>
        /// Follows the same fail-count rule as Process: it decodes four floats when there are no
        /// failures, keeps them with 1 to 9 failures, and nulls them from 10 on.
        /// </summary>
        protected UInt32 ProcessCal(UInt32 arg)
        {
            if (_RequestList.FailCount() == 0)
            {
                // Apply Calibration information 
                // registers 144 - 153
                caldata.V_OTS = BitConverter.ToSingle(_CalReadData, (UInt16)fibremini_cal_index_t.iV_OTS1);
                caldata.kO = BitConverter.ToSingle(_CalReadData, (UInt16)fibremini_cal_index_t.ikO);
                caldata.Gain = BitConverter.ToSingle(_CalReadData, (UInt16)fibremini_cal_index_t.iGain);
                caldata.Offset = BitConverter.ToSingle(_CalReadData, (UInt16)fibremini_cal_index_t.iOffset);
            }
            else if (_RequestList.FailCount() >= 10)
            {
                caldata.V_OTS = null;
                caldata.kO = null;
                caldata.Gain = null;
                caldata.Offset = null;
            }
            return 0x0000;
        }
    }
}

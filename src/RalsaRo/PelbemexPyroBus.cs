/*
 * Polls one pyrometer through a shared Modbus request list and turns its raw registers into
 * readings. The constructor queues a one-off reset and two repeating reads: R1 over the 28-byte
 * live block and Cal over the 24-byte calibration block. Their callbacks, Process and ProcessCal,
 * decode those bytes into data and caldata, gated on the list's FailCount. Write methods stage
 * 16-bit values low byte first in separate write buffers and queue one-shot writes with
 * InsertNext. Get and Command expose all of this by name, so callers never touch the buffers
 * directly.
 */
using System;
using System.IO.Ports;



namespace RalsaRo
{
    //Specific Modbus Register Map
    internal class PelbemexPyroBus : PelbemexModbusDevice
    {
        #region CONSTANTS
        /// <summary>
        /// Fixed span reported only through Get as RangeMin and RangeMax; nothing else in the class
        /// checks readings against it.
        /// </summary>
        private const float RangeMin = -20f;
        private const float RangeMax = 500f;

        //pyrobus specific read-only parameters, as listed in the modbus registers
        public enum pyrobus_address_t
        {
            /// <summary>
            /// Each device address here equals the matching pyrobus_index_t byte offset. Because R1
            /// reads from address 0 into offset 0, every field lands at that same offset in
            /// _ReadData. Fields step by 2, so each takes two bytes, except Sensorid, which spans
            /// bytes 2 to 5.
            /// </summary>
            aModbusAddr = 0,
            aSensorid = 2,
            aTemperature = 6,
            aSensorTemp = 8,
            aMaxTemp = 10,
            aMinTemp = 12,
            aAverageTemp = 14,
            aFilteredTemp = 16,
            aReflectedTemp = 18,
            aSystemStatus = 20,
            aAveragePeriod = 22,
            aHoldPeriod = 24,
            aEmissivity = 26
        };

        //pyrobus specific calibration parameters, as listed in the modbus registers
        public enum pyrobus_cal_address_t
        {
            /// <summary>
            /// Calibration addresses start at 32, and each pyrobus_cal_index_t entry is its address
            /// minus 32, e.g. aMode 54 maps to iMode 22. This holds because the Cal read starts at
            /// aGain into offset 0 of _CalReadData.
            /// </summary>
            aGain = 32,
            aOffset = 34,
            akA = 36,
            akO = 38,
            aVin = 40,
            aV_ATS = 42,
            aV_OTS = 44,
            aL_A = 48,
            aL_O = 50,
            aMode = 54,
        };

        /// <summary>
        /// Byte offsets into _CalReadData and _CalWriteData; V_OTS at 12 is given four bytes (12 to
        /// 15), which ProcessCal reads as one signed 32-bit value.
        /// </summary>
        public enum pyrobus_cal_index_t
        {
            iGain = 0,
            iOffset = 2,
            ikA = 4,
            ikO = 6,
            iVin = 8,
            iV_ATS = 10,
            iV_OTS = 12,
            iL_A = 16,
            iL_O = 18,
            iMode = 22,
        };

        //Internal Pyrobus Data Register Read-Only indices
        public enum pyrobus_index_t
        {
            /// <summary>
            /// Byte offsets into _ReadData and _WriteData; every 16-bit field keeps its low byte at
            /// the offset and its high byte at offset + 1.
            /// </summary>
            iModbusAddr = 0,
            iSensorid = 2,
            iTemperature = 6,
            iSensorTemp = 8,
            iMaxTemp = 10,
            iMinTemp = 12,
            iAverageTemp = 14,
            iFilteredTemp = 16,
            iReflectedTemp = 18,
            iSystemStatus = 20,
            iAveragePeriod = 22,
            iHoldPeriod = 24,
            iEmissivity = 26
        };

        /// <summary>
        /// 14 registers of two bytes each, the quantity R1 requests; the calibration size is
        /// likewise the 12 registers Cal requests times two.
        /// </summary>
        private const int pyrobus_memory_size = 28;
        private const int pyrobus_cal_memory_size = 24;
        #endregion

        //Member variables
        protected byte[] _ReadData;
        /// <summary>
        /// Staging buffer for every live-block write; each write request is handed this same array
        /// plus an index and quantity into it.
        /// </summary>
        protected byte[] _WriteData;
        /// <summary>
        /// Filled by the repeating Cal read and decoded by ProcessCal, which also overwrites byte
        /// 15 for sign extension.
        /// </summary>
        protected byte[] _CalReadData;
        /// <summary>
        /// Staging buffer for calibration writes; WriteCalibration and WriteDCC share the gain and
        /// offset slots, so the later call overwrites the bytes the earlier one staged.
        /// </summary>
        protected byte[] _CalWriteData;

        /// <summary>
        /// Decoded live values, replaced in place by Process and read by Get; WriteCompensation and
        /// WriteProcessing also update its SystemStatus.
        /// </summary>
        public pyrobus_t data;
        public pyrobus_cal_t caldata;

        /// <summary>
        /// Shared queue whose FailCount decides what Process, ProcessCal and ProcessWrite do.
        /// </summary>
        protected InterfaceRequestList _RequestList;

        /// <summary>
        /// Queues three requests in order at the end of the list: the one-off reset, then the
        /// repeating live read R1 and the repeating calibration read Cal. data_valid stays false
        /// until the first poll that finishes with no failures.
        /// </summary>
        public PelbemexPyroBus(byte SlaveAddress, InterfaceRequestList RequestList)
        {
            id = OEM_Info.OEM.PyroBus;

            data_valid = false;
            data = new pyrobus_t();
            caldata = new pyrobus_cal_t();

            _SlaveAddress = SlaveAddress;  //to make way for the read / write memory process functions, I have extracted _SlaveAddress from the _RequestList class.
            _RequestList = RequestList;

            //Reset the slave
            var Reset = new InterfaceRequest();
            Reset.command = (byte) Interface_Commands.MB_UC;
            Reset.slave = SlaveAddress;
            Reset.repeat = false;
            Reset.attempt = 0;
            // repeat is false, so the reset goes out once, ahead of the polls queued after it.
            _RequestList.InsertAtEnd(Reset);


            var R1 = new InterfaceRequest();
            // R1 and Cal are handed these arrays, so they are created before either request is
            // queued.
            _ReadData = new byte[pyrobus_memory_size];
            _WriteData = new byte[pyrobus_memory_size];
            _CalReadData = new byte[pyrobus_cal_memory_size];
            _CalWriteData = new byte[pyrobus_cal_memory_size];

            /*
             * R1
             */
            R1.command = (byte) Interface_Commands.MB_RD;
            R1.slave = SlaveAddress;
            R1.address1 = (ushort)pyrobus_address_t.aModbusAddr;
            R1.data1 = _ReadData;
            R1.index1 = 0;
            // 14 registers fill all 28 bytes of _ReadData, from ModbusAddr through Emissivity.
            R1.quantity1 = 14;
            // Process runs after each poll; repeat true keeps R1 on the list so the block is read
            // again and again.
            R1.onfinish = Process;
            R1.repeat = true;
            R1.attempt = 0;
            _RequestList.InsertAtEnd(R1);

            /*
            Calibration
            */
            var Cal = new InterfaceRequest();
            Cal.command = (byte) Interface_Commands.MB_RD;
            Cal.slave = SlaveAddress;
            Cal.address1 = (ushort)pyrobus_cal_address_t.aGain;
            Cal.data1 = _CalReadData;
            Cal.index1 = 0;
            // 12 registers fill the 24-byte _CalReadData, from aGain (32) through aMode (54).
            Cal.quantity1 = 12;
            Cal.onfinish = ProcessCal;
            Cal.repeat = true;
            Cal.attempt = 0;
            _RequestList.InsertAtEnd(Cal);


            _CopyAlarms();
        }

        /// <summary>
        /// Runs whenever the garbage collector finalizes the object, not at a fixed time, and asks
        /// the shared list to drop requests for this slave address, which include the repeating
        /// polls.
        /// </summary>
        ~PelbemexPyroBus()
        {
            _RequestList.RemoveSlave(_SlaveAddress);
            _ReadData = null;
            _WriteData = null;
        }

        /// <summary>
        /// Returns the live buffer itself, the array the polling read fills, so its bytes can
        /// change between a caller's reads.
        /// </summary>
        public byte[] GetReadDataAddress()
        {
            return _ReadData;
        }

        /// <summary>
        /// Stages emissivity, reflected temperature and the compensation bit, then queues two
        /// writes. R2 covers the emissivity register. R3 covers the two registers starting at
        /// ReflectedTemp, the second of which is SystemStatus at bytes 20 to 21.
        /// </summary>
        protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
        {
            uint Temp;

            // Scaled by 10000 and truncated by the cast, so 0.5 becomes 5000; Process divides by
            // 10000 to read it back.
            Temp = (ushort)(Emissivity * 10000f);
            _WriteData[(int)pyrobus_index_t.iEmissivity] = (byte)(Temp);
            _WriteData[(int)pyrobus_index_t.iEmissivity + 1] = (byte)(Temp >> 8);

            // Tenths of a degree, rounded, then passed through short so negatives become two's
            // complement: -5.5 gives -55, stored as 0xFFC9. Process reads it back as Int16 divided
            // by 10.
            Temp = (ushort)(short)Math.Round(ReflectedTemp * 10f, 0);
            _WriteData[(int)pyrobus_index_t.iReflectedTemp] = (byte)(Temp);
            _WriteData[(int)pyrobus_index_t.iReflectedTemp + 1] = (byte)(Temp >> 8);


            // Bit 7 of the status word switches reflected-temperature compensation. The other bits
            // are copied from the last polled or staged SystemStatus, so they are only current once
            // a poll has succeeded.
            if (ReflectedTempEnable)
            {
                _WriteData[(int)pyrobus_index_t.iSystemStatus] = (byte)(data.SystemStatus | (int)status_flags_t.TB_EN_f);
                _WriteData[(int)pyrobus_index_t.iSystemStatus + 1] = (byte)(data.SystemStatus >> 8);
            }
            else
            {
                _WriteData[(int)pyrobus_index_t.iSystemStatus] = (byte)(data.SystemStatus & ~(int)status_flags_t.TB_EN_f);
                _WriteData[(int)pyrobus_index_t.iSystemStatus + 1] = (byte)(data.SystemStatus >> 8);
            }


            // Later writes build on the staged status until the next poll reads it back.
            data.SystemStatus = (UInt16)(_WriteData[(int)pyrobus_index_t.iSystemStatus] + (_WriteData[(int)pyrobus_index_t.iSystemStatus + 1] << 8));

            //Emissivity
            var R2 = new InterfaceRequest();
            R2.slave = _SlaveAddress;
            R2.command = (byte)Interface_Commands.MB_MW;
            R2.data2 = _WriteData;
            R2.index2 = (byte)pyrobus_index_t.iEmissivity;
            R2.address2 = (byte)pyrobus_address_t.aEmissivity;
            R2.quantity2 = 1;
            R2.repeat = false;
            R2.attempt = 0;
            R2.onfinish = ProcessWrite;
            // R2 sends one register, bytes 26 to 27 of _WriteData.
            _RequestList.InsertNext(R2);

            //Reflected Temperature and SysStatus
            var R3 = new InterfaceRequest();
            R3.slave = _SlaveAddress;
            R3.command = (byte)Interface_Commands.MB_MW;
            R3.data2 = _WriteData;
            R3.index2 = (byte)pyrobus_index_t.iReflectedTemp;
            R3.address2 = (byte)pyrobus_address_t.aReflectedTemp;
            // Two registers: reflected temperature (bytes 18 to 19) and the status word (20 to 21)
            // staged above.
            R3.quantity2 = 2;
            R3.repeat = false;
            R3.attempt = 0;
            R3.onfinish = ProcessWrite;


            // Both writes use InsertNext, unlike the repeating polls added with InsertAtEnd; where
            // R2 and R3 end up relative to each other depends on InsertNext.
            _RequestList.InsertNext(R3);
        }

        /// <summary>
        /// Packs the serial number into bits 0 to 19, the sensor type into bits 20 to 23 and the
        /// FOV into bits 24 to 31, the layout Process unpacks. For example, sentype 3, fov 10 and
        /// serialno 0x12345 give 0x0A312345, staged as 45 23 31 0A, which Process reads back as
        /// SenType 3, SerialNo 0x12345, SenFOV 10. A serialno above 20 bits or a sentype above 15
        /// spills into the neighbouring field.
        /// </summary>
        public void WriteSerialNo_FOV(byte sentype, byte fov, uint serialno)
        {
            uint Temp = serialno |
                ((uint)fov << 24) |
                ((uint)sentype << 20);

            // The bytes are staged in the live-block write buffer, at byte offsets 2–5, apart from
            // the calibration writes.
            _WriteData[(int)pyrobus_index_t.iSensorid] = (byte)(Temp);
            _WriteData[(int)pyrobus_index_t.iSensorid + 1] = (byte)(Temp >> 8);
            _WriteData[(int)pyrobus_index_t.iSensorid + 2] = (byte)(Temp >> 16);
            _WriteData[(int)pyrobus_index_t.iSensorid + 3] = (byte)(Temp >> 24);
            var R1 = new InterfaceRequest();

            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_MW;
            R1.data2 = _WriteData;
            R1.index2 = (byte)pyrobus_index_t.iSensorid;
            R1.address2 = (byte)pyrobus_address_t.aSensorid;
            // Two registers cover all four staged bytes, offsets 2 to 5.
            R1.quantity2 = 2;
            R1.repeat = false;
            R1.attempt = 0;
            R1.onfinish = ProcessWrite;

            _RequestList.InsertNext(R1);
        }

        protected void WriteTemperatureRange(float T_Low, float T_High)
        {
        }

        /// <summary>
        /// Stages the two raw values unscaled in the gain and offset slots (bytes 0 to 3 of
        /// _CalWriteData) and writes them to the same two registers WriteCalibration uses.
        /// </summary>
        public void WriteDCC(ushort DACA_Lo, ushort DACA_Hi)
        {
            _CalWriteData[(int)pyrobus_cal_index_t.iGain] = (byte)DACA_Lo;
            _CalWriteData[(int)pyrobus_cal_index_t.iGain + 1] = (byte)(DACA_Lo >> 8);
            _CalWriteData[(int)pyrobus_cal_index_t.iOffset] = (byte)DACA_Hi;
            _CalWriteData[(int)pyrobus_cal_index_t.iOffset + 1] = (byte)(DACA_Hi >> 8);

            var R1 = new InterfaceRequest();
            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_MW;
            R1.data2 = _CalWriteData;
            R1.index2 = (byte)pyrobus_cal_index_t.iGain;
            R1.address2 = (byte)pyrobus_cal_address_t.aGain;
            R1.quantity2 = 2;
            R1.repeat = false;
            R1.attempt = 0;
            R1.onfinish = ProcessWrite;

            _RequestList.InsertNext(R1);
        }

        /// <summary>
        /// Both values go out as counts of 1/10000, matching the divide in ProcessCal. Gain 1.2
        /// becomes 12000. Offset -0.25 becomes -2500, passed through short so it is stored as two's
        /// complement 0xF63C.
        /// </summary>
        public void WriteCalibration(float Gain, float Offset)
        {
            _CalWriteData[(int)pyrobus_cal_index_t.iGain] = (byte)((ushort)(Gain * 10000f));
            _CalWriteData[(int)pyrobus_cal_index_t.iGain + 1] = (byte)((ushort)(Gain * 10000f) >> 8);
            _CalWriteData[(int)pyrobus_cal_index_t.iOffset] = (byte)((ushort)(short)(Offset * 10000f));
            _CalWriteData[(int)pyrobus_cal_index_t.iOffset + 1] = (byte)((ushort)(short)((Offset) * 10000f) >> 8);

            var R1 = new InterfaceRequest();
            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_MW;
            R1.data2 = _CalWriteData;
            R1.index2 = (byte)pyrobus_cal_index_t.iGain;
            R1.address2 = (byte)pyrobus_cal_address_t.aGain;
            R1.quantity2 = 2;
            R1.repeat = false;
            R1.attempt = 0;
            R1.onfinish = ProcessWrite;

            _RequestList.InsertNext(R1);
        }

        /// <summary>
        /// Puts the mode's numeric value in the low byte and zero in the high byte, and sends one
        /// register with MB_WR rather than MB_MW; ProcessCal reads only that low byte back into
        /// OutputMode.
        /// </summary>
        public void WriteMode(mode_t NewMode)
        {
            _CalWriteData[(int)pyrobus_cal_index_t.iMode] = (byte)NewMode;
            _CalWriteData[(int)pyrobus_cal_index_t.iMode + 1] = 0;

            var R1 = new InterfaceRequest();
            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_WR;
            R1.data2 = _CalWriteData;
            R1.index2 = (byte)pyrobus_cal_index_t.iMode;
            R1.address2 = (byte)pyrobus_cal_address_t.aMode;
            R1.quantity2 = 1;
            R1.repeat = false;
            R1.attempt = 0;
            R1.onfinish = ProcessWrite;

            _RequestList.InsertNext(R1);
        }

        /// <summary>
        /// Rewrites the hold bits of the status word from HoldMode, stages both periods, and sends
        /// all three as one write starting at SystemStatus (bytes 20 to 25). Process decodes the
        /// same two bits, so each mode round-trips: HoldOff (HOLDP clear), HoldPeak (both set) and
        /// HoldValley (HOLDP set, PK_VL clear).
        /// </summary>
        protected void WriteProcessing(
           float AveragePeriod,
           float HoldPeriod,
           ProcessingType HoldMode)
        {
            //Write Status Reg
            switch (HoldMode)
            {
                // Any ProcessingType value not listed is written as HoldOff.
                default:
                case ProcessingType.HoldOff:
                    _WriteData[(int)pyrobus_index_t.iSystemStatus] = (byte)(data.SystemStatus & ~(int)status_flags_t.HOLDP_f); //Clear Enable
                    _WriteData[(int)pyrobus_index_t.iSystemStatus] |= (int)status_flags_t.PK_VL_f; //Set Peak
                    _WriteData[(int)pyrobus_index_t.iSystemStatus + 1] = (byte)(data.SystemStatus >> 8);
                    break;

                case ProcessingType.HoldPeak:
                    _WriteData[
                        (int)pyrobus_index_t.iSystemStatus] = (byte)(data.SystemStatus | (int)status_flags_t.PK_VL_f | (int)status_flags_t.HOLDP_f); //Set Enable and Peak
                    _WriteData[(int)pyrobus_index_t.iSystemStatus + 1] = (byte)(data.SystemStatus >> 8);
                    break;

                case ProcessingType.HoldValley:
                    _WriteData[
                        (int)pyrobus_index_t.iSystemStatus] = (byte)(data.SystemStatus & ~(int)status_flags_t.PK_VL_f); //Clear Peak
                    _WriteData[
                         (int)pyrobus_index_t.iSystemStatus] |= (byte)status_flags_t.HOLDP_f; //Set Enable
                    _WriteData[(int)pyrobus_index_t.iSystemStatus + 1] = (byte)(data.SystemStatus >> 8);
                    break;
            }

            // Later writes build on the staged status until the next poll reads it back.
            data.SystemStatus = (UInt16)(_WriteData[(int)pyrobus_index_t.iSystemStatus] + (_WriteData[(int)pyrobus_index_t.iSystemStatus + 1] << 8));

            //Write Average Period
            if (AveragePeriod == 0)
            {
                // A zero period is sent as one count, which Process reads back as 0.05 rather than
                // 0.
                _WriteData[(int)pyrobus_index_t.iAveragePeriod] = 1;
                _WriteData[(int)pyrobus_index_t.iAveragePeriod + 1] = 0;
            }
            else
            {
                // Periods go out in counts of 1/20, so 1.5 gives 30. Process divides by 20, so 30
                // reads back as 1.5.
                _WriteData[(int)pyrobus_index_t.iAveragePeriod] = (byte)(UInt16)(AveragePeriod * 20);
                _WriteData[(int)pyrobus_index_t.iAveragePeriod + 1] = (byte)((UInt16)(AveragePeriod * 20) >> 8);
            }

            //Write Hold Period
            if (HoldPeriod == 0)
            {
                // Same one-count floor as the average period.
                _WriteData[(int)pyrobus_index_t.iHoldPeriod] = 1;
                _WriteData[(int)pyrobus_index_t.iHoldPeriod + 1] = 0;
            }
            else
            {
                // Same 1/20 scaling as the average period, so 2 becomes 40.
                _WriteData[(int)pyrobus_index_t.iHoldPeriod] = (byte)(UInt16)(HoldPeriod * 20);
                _WriteData[(int)pyrobus_index_t.iHoldPeriod + 1] = (byte)((UInt16)(HoldPeriod * 20) >> 8);
            }

            var R1 = new InterfaceRequest();
            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_MW;
            R1.data2 = _WriteData;
            R1.index2 = (byte)pyrobus_index_t.iSystemStatus;
            R1.address2 = (byte)pyrobus_address_t.aSystemStatus;
            // Three consecutive registers: SystemStatus, AveragePeriod and HoldPeriod, in that
            // order in the buffer.
            R1.quantity2 = 3;
            R1.repeat = false;
            R1.attempt = 0;
            R1.onfinish = ProcessWrite;

            _RequestList.InsertNext(R1);
        }


        /// <summary>
        /// Stages the new address in the low byte of register 0 and sends it with MB_WR to the
        /// current slave; _SlaveAddress is left unchanged here.
        /// </summary>
        protected void WriteModbusAddress(byte ModbusAddress)
        {
            _WriteData[(int)pyrobus_index_t.iModbusAddr] = ModbusAddress;
            _WriteData[(int)pyrobus_index_t.iModbusAddr + 1] = 0;

            var R1 = new InterfaceRequest();
            R1.slave = _SlaveAddress;
            R1.command = (byte)Interface_Commands.MB_WR;
            R1.data2 = _WriteData;
            R1.index2 = (byte)pyrobus_index_t.iModbusAddr;
            R1.address2 = (byte)pyrobus_address_t.aModbusAddr;
            R1.quantity2 = 1;
            R1.repeat = false;
            R1.attempt = 0;

            _RequestList.InsertNext(R1);
        }

        protected void WriteAlarmSettings(
            Alarm.AlNum AlarmNo,
            Alarm.AlType AlarmType,
            Alarm.AlResetType AlarmResetType,
            AlTemperature AlarmTemp,
            float Setpoint,
            float Hysteresis)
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
        /// Looks a field up by exact, case-sensitive name and returns it boxed: live fields come
        /// from data, calibration fields from caldata, and the range from the constants. Any other
        /// name throws ArgumentException with parameter name Name, and a null Name throws
        /// NullReferenceException from the Equals call.
        /// </summary>
        public override object Get(string Name)
        {
            if (Name.Equals("ModbusAddr"))
                return data.ModbusAddr;
            else if (Name.Equals("SenType"))
                return data.SenType;
            else if (Name.Equals("SenFOV"))
                return data.SenFOV;
            else if (Name.Equals("SerialNo"))
                return data.SerialNo;
            else if (Name.Equals("Temperature"))
                return data.Temperature;
            else if (Name.Equals("SensorTemp"))
                return data.SensorTemp;
            else if (Name.Equals("MaxTemp"))
                return data.MaxTemp;
            else if (Name.Equals("MinTemp"))
                return data.MinTemp;
            else if (Name.Equals("AverageTemp"))
                return data.AverageTemp;
            else if (Name.Equals("FilteredTemp"))
                return data.FilteredTemp;
            else if (Name.Equals("ReflectedTemp"))
                return data.ReflectedTemp;
            else if (Name.Equals("SystemStatus"))
                return data.SystemStatus;
            else if (Name.Equals("AveragePeriod"))
                return data.AveragePeriod;
            else if (Name.Equals("HoldPeriod"))
                return data.HoldPeriod;
            else if (Name.Equals("Emissivity"))
                return data.Emissivity;
            else if (Name.Equals("AL1SP"))
                return data.AL1SP;
            else if (Name.Equals("AL1HYS"))
                return data.AL1HYS;
            else if (Name.Equals("AL2SP"))
                return data.AL2SP;
            else if (Name.Equals("AL2HYS"))
                return data.AL2HYS;
            else if (Name.Equals("AL1STA0"))
                return data.AL1STA0;
            else if (Name.Equals("AL2STA0"))
                return data.AL2STA0;
            else if (Name.Equals("Gain"))
                return caldata.Gain;
            else if (Name.Equals("Offset"))
                return caldata.Offset;
            else if (Name.Equals("kA"))
                return caldata.kA;
            else if (Name.Equals("kO"))
                return caldata.kO;
            else if (Name.Equals("Vin"))
                return caldata.Vin;
            else if (Name.Equals("V_ATS"))
                return caldata.V_ATS;
            else if (Name.Equals("V_OTS"))
                return caldata.V_OTS;
            else if (Name.Equals("L_A"))
                return caldata.L_A;
            else if (Name.Equals("L_O"))
                return caldata.L_O;
            else if (Name.Equals("RangeMin"))
                return RangeMin;
            else if (Name.Equals("RangeMax"))
                return RangeMax;
            else if (Name.Equals("ReflectedOnOff"))
                return data.ReflectedOnOff;
            else if (Name.Equals("HoldMode"))
                return data.HoldMode;
            else
                throw new ArgumentException("Parameter does not exist", "Name");
        }

        /// <summary>
        /// Dispatches by exact command name and unboxes each argument to the exact parameter type.
        /// A boxed double where a float is expected therefore throws InvalidCastException, and too
        /// few args throws IndexOutOfRangeException. Write commands return null, while
        /// VisibleAlarms, RelayAlarms and CheckAlarms, plural names unlike their methods, return a
        /// boxed bool. An unknown command throws ArgumentException.
        /// </summary>
        public override object Command(string command, params object[] args)
        {
            //save data
            if (String.Equals(command, "WriteCompensation"))
            {
                WriteCompensation((float)args[0], (float)args[1], (bool)args[2]);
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
                WriteDCC((ushort)args[0], (ushort)args[1]);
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
            if (String.Equals(command, "VisibleAlarms"))
            {
                return VisibleAlarm((Alarm.AlNum)args[0]);
            }
            if (String.Equals(command, "RelayAlarms"))
            {
                return RelayAlarm((Alarm.AlNum)args[0]);
            }
            if (String.Equals(command, "CheckAlarms"))
            {
                return CheckAlarms();
            }
            throw new ArgumentException("Invalid command", command);
        }

        /// <summary>
        /// Callback for the one-shot writes: returns 1 once the list's FailCount reaches 5 and 0
        /// below that, and changes no state.
        /// </summary>
        protected uint ProcessWrite(uint arg)
        {
            if (_RequestList.FailCount() >= 5)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Decodes _ReadData after each poll, depending on FailCount. At 0 it refreshes every field
        /// and sets data_valid. At 10 or more it keeps the identity fields from the buffer, nulls
        /// the temperatures, zeroes the rest and clears data_valid. From 1 to 9 it leaves data and
        /// data_valid as they were. It returns 0 in every case.
        /// </summary>
        protected override UInt32 Process(UInt32 arg)
        {
            //make sure process has terminated without failing and by checking if we
            //got enough data to copy
            if (_RequestList.FailCount() == 0)
            {
                data.ModbusAddr = _ReadData[(int)pyrobus_index_t.iModbusAddr];
                // Byte 4 holds the sensor type in its high nibble and the top four serial bits in
                // its low nibble, as WriteSerialNo_FOV packs them.
                data.SenType = (byte)(_ReadData[(int)pyrobus_index_t.iSensorid + 2] >> 4);
                data.SerialNo = (uint)(((UInt32)(_ReadData[(int)pyrobus_index_t.iSensorid + 2] & 0x0F) << 16) + ((UInt32)(_ReadData[(int)pyrobus_index_t.iSensorid + 1]) << 8) + _ReadData[(int)pyrobus_index_t.iSensorid]);
                data.SenFOV = _ReadData[(int)pyrobus_index_t.iSensorid + 3];
                // Each temperature is a signed 16-bit value in tenths, so bytes 0xC9, 0xFF give
                // -55 and thus -5.5.
                data.Temperature = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iTemperature + 1] << 8) + _ReadData[(int)pyrobus_index_t.iTemperature])) / 10;
                data.SensorTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iSensorTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iSensorTemp])) / 10;
                data.MaxTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iMaxTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iMaxTemp])) / 10;
                data.MinTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iMinTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iMinTemp])) / 10;
                data.AverageTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iAverageTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iAverageTemp])) / 10;
                data.FilteredTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iFilteredTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iFilteredTemp])) / 10;
                data.ReflectedTemp = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iReflectedTemp + 1] << 8) + _ReadData[(int)pyrobus_index_t.iReflectedTemp])) / 10;
                // Kept unsigned, unlike the temperatures, so all 16 bits stay available to the
                // flag tests below.
                data.SystemStatus = (UInt16)((_ReadData[(int)pyrobus_index_t.iSystemStatus + 1] << 8) + _ReadData[(int)pyrobus_index_t.iSystemStatus]);
                // Registers hold counts of 1/20, so 30 counts reads as 1.5.
                data.AveragePeriod = (float)((_ReadData[(int)pyrobus_index_t.iAveragePeriod + 1] << 8) + _ReadData[(int)pyrobus_index_t.iAveragePeriod]) / 20;
                data.HoldPeriod = (float)((_ReadData[(int)pyrobus_index_t.iHoldPeriod + 1] << 8) + _ReadData[(int)pyrobus_index_t.iHoldPeriod]) / 20;


                // With HOLDP clear, hold is off whatever PK_VL says; otherwise PK_VL picks peak
                // over valley.
                if ((data.SystemStatus & (int)status_flags_t.HOLDP_f) == 0)
                {
                    data.HoldMode = ProcessingType.HoldOff;
                }
                else if ((data.SystemStatus & (int)status_flags_t.PK_VL_f) != 0)
                {
                    data.HoldMode = ProcessingType.HoldPeak;
                }
                else
                {
                    data.HoldMode = ProcessingType.HoldValley;
                }

                if ((data.SystemStatus & (int)status_flags_t.TB_EN_f) != 0)
                {
                    data.ReflectedOnOff = 1;
                }
                else
                {
                    data.ReflectedOnOff = 0;
                }

                // Read back as Int16 divided by 10000, so the 5000 written for 0.5 returns 0.5.
                data.Emissivity = (float)((Int16)((_ReadData[(int)pyrobus_index_t.iEmissivity + 1] << 8) + _ReadData[(int)pyrobus_index_t.iEmissivity])) / 10000f;
                data_valid = true;
            }
            //assume sensor disconnected
            else if (_RequestList.FailCount() >= 10)
            {
                // The identity fields are decoded from whatever _ReadData currently holds rather
                // than being cleared.
                data.ModbusAddr = _ReadData[(int)pyrobus_index_t.iModbusAddr];
                data.SenType = (byte)(_ReadData[(int)pyrobus_index_t.iSensorid + 2] >> 4);
                data.SerialNo = (uint)(((UInt32)(_ReadData[(int)pyrobus_index_t.iSensorid + 2] & 0x0F) << 16) + ((UInt32)(_ReadData[(int)pyrobus_index_t.iSensorid + 1]) << 8) + _ReadData[(int)pyrobus_index_t.iSensorid]);
                data.SenFOV = _ReadData[(int)pyrobus_index_t.iSensorid + 3];
                data.Temperature = null;
                data.SensorTemp = null;
                data.MaxTemp = null;
                data.MinTemp = null;
                data.AverageTemp = null;
                data.FilteredTemp = null;
                data.ReflectedTemp = null;
                // A zeroed status means later WriteCompensation or WriteProcessing calls build on
                // a blank status word.
                data.SystemStatus = 0;
                data.AveragePeriod = 0;
                data.HoldMode = ProcessingType.HoldOff;
                data.ReflectedOnOff = 0;
                data.HoldPeriod = 0;
                data.Emissivity = 0;
                data_valid = false;
            }

            return 0;
        }

        /// <summary>
        /// Uses the same FailCount thresholds as Process. At 0 it decodes _CalReadData into
        /// caldata, at 10 or more it nulls every value and resets OutputMode to Normal, and from 1
        /// to 9 it leaves caldata unchanged. Scales differ per field: Gain and Offset divide by
        /// 10000, kA and kO by 1000, L_A and L_O by 100, while Vin and V_ATS multiply by 0.00001.
        /// </summary>
        protected UInt32 ProcessCal(UInt32 arg)
        {
            if (_RequestList.FailCount() == 0)
            {
                caldata.Gain = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iGain + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iGain])) / 10000f;
                caldata.Offset = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iOffset + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iOffset])) / 10000f;
                caldata.kA = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.ikA + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.ikA])) / 1000f;
                caldata.kO = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.ikO + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.ikO])) / 1000f;
                caldata.L_A = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iL_A + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iL_A])) / 100f;
                caldata.L_O = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iL_O + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iL_O])) / 100f;
                caldata.Vin = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iVin + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iVin])) * 0.00001f;
                caldata.V_ATS = (float)((Int16)((_CalReadData[(int)pyrobus_cal_index_t.iV_ATS + 1] << 8) + _CalReadData[(int)pyrobus_cal_index_t.iV_ATS])) * 0.00001f;
                // The value sits in bytes 12 to 14. Byte 15 is overwritten with the sign of byte
                // 14's top bit, so the four bytes form a signed 32-bit value: FF FF FF gives -1
                // and thus -0.00000001.
                if ((_CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 2] & 0x80) != 0)
                    _CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 3] = 0xff;
                else
                    _CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 3] = 0;
                caldata.V_OTS = (float)((Int32)((_CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 3] << 24)
                    + (_CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 2] << 16)
                    + (_CalReadData[(int)pyrobus_cal_index_t.iV_OTS + 1] << 8)
                    + _CalReadData[(int)pyrobus_cal_index_t.iV_OTS])) * 0.00000001f;
                // Only the low byte of the mode register is used.
                caldata.OutputMode = (mode_t)_CalReadData[(int)pyrobus_cal_index_t.iMode];
            }
            else if (_RequestList.FailCount() >= 10)
            {
                caldata.Gain = null;
                caldata.Offset = null;
                caldata.kA = null;
                caldata.kO = null;
                caldata.L_O = null;
                caldata.L_A = null;
                caldata.Vin = null;
                caldata.V_ATS = null;
                caldata.V_OTS = null;
                caldata.OutputMode = mode_t.Normal;
            }
            return 0;
        }

        protected bool _CopyAlarms()
        { return false; }
    }
}

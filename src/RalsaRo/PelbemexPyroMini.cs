/*
 * Drives one pyrometer through a shared Modbus request list. The constructor queues a one-shot
 * serial request and two repeating block reads. Their completion handlers, Process and ProcessCal,
 * decode the little-endian bytes of _ReadData and _CalReadData into data and caldata. Each write
 * method stages bytes in _WriteData or _CalWriteData and queues one request that points into that
 * buffer; the compensation, range and processing writes also read the whole live block back.
 * WriteCompensation and WriteProcessing rebuild the shared status register from data.SystemStatus
 * and store the staged value back there. Get and Command expose the decoded fields by name and
 * dispatch to the write methods.
 */
namespace RalsaRo
{
    using System;

    /// <summary>
    /// communication and logic class for pyrometer driver
    /// </summary>
    internal class PelbemexPyroMini : PelbemexModbusDevice
    {
        /// <summary>
        /// Device addresses of the live values, each an even number taken as a two-byte slot.
        /// Entries without a trailing note are decoded as signed 16-bit values. aSensorid is read
        /// as four bytes (offsets 2 to 5), which is why the next entry is 6.
        /// </summary>
        public enum pyromini_address_t
        {
            aModbusAddr = 0,
            aSensorid = 2,
            aTemperature = 6,
            aSensorTemp = 8,
            aMaxTemp = 10,
            aMinTemp = 12,
            aAverageTemp = 14,
            aFilteredTemp = 16,
            aPCBTemp = 18,
            aEmissivity = 20,
            aReflectedTemp = 22,
            aSystemStatus = 24,	// uint16
            aAveragePeriod = 26,	// uint16
            aHoldPeriod = 28,	// uint16
            aT_Low = 30,
            aT_High = 32,
            aAL1SP = 34,
            aAL1HYS = 36,
            aAL1STA0 = 38,	// uint16
            aAL2STA0 = 40,	// uint16
            aAL2SP = 42,
            aAL2HYS = 44
        };

        /// <summary>
        /// Byte offsets into _ReadData and _WriteData. They equal pyromini_address_t entry for
        /// entry, so the write methods pass the same number as buffer index and as device address;
        /// for example iEmissivity is 20 for both index2 and address2.
        /// </summary>
        public enum pyromini_index_t
        {
            iModbusAddr = 0,
            iSensorid = 2,
            iTemperature = 6,
            iSensorTemp = 8,
            iMaxTemp = 10,
            iMinTemp = 12,
            iAverageTemp = 14,
            iFilteredTemp = 16,
            iPCBTemp = 18,
            iEmissivity = 20,
            iReflectedTemp = 22,
            iSystemStatus = 24,	// uint16
            iAveragePeriod = 26,	// uint16
            iHoldPeriod = 28,	// uint16
            iT_Low = 30,
            iT_High = 32,
            iAL1SP = 34,
            iAL1HYS = 36,
            iAL1STA0 = 38,	// uint16
            iAL2STA0 = 40,	// uint16
            iAL2SP = 42,
            iAL2HYS = 44
        };

        /// <summary>
        /// Device addresses of the calibration block, which the constructor reads in one request
        /// starting at aDACA_Lo (62).
        /// </summary>
        public enum pyromini_cal_address_t
        {
            aDACA_Lo = 62,
            aDACA_Hi = 64,
            aGain = 66,
            aOffset = 68,
            akA = 70,
            akO = 72,
            aThreshold = 74,
            aV_ATS = 76,
            aV_OTS = 78,
            aL_A = 82,
            aL_O = 84,
            aMode = 90,
        };

        /// <summary>
        /// Byte offsets into _CalReadData and _CalWriteData, each its address minus 62: aGain 66
        /// becomes iGain 4, and aMode 90 becomes iMode 28. iV_OTS covers four bytes (16 to 19), so
        /// the next entry is 20.
        /// </summary>
        public enum pyromini_cal_index_t
        {
            iDACA_Lo = 0,
            iDACA_Hi = 2,
            iGain = 4,
            iOffset = 6,
            ikA = 8,
            ikO = 10,
            iThreshold = 12,
            iV_ATS = 14,
            iV_OTS = 16,
            iL_A = 20,
            iL_O = 22,
            iMode = 28,
        };

        /// <summary>
        /// Get reports both values as the instrument range. RangeMax is also the divisor of 1000
        /// that ProcessCal applies to kA and kO, so changing it rescales those two values.
        /// </summary>
        private const float RangeMin = -20.0f;
        private const float RangeMax = 1000.0f;

        /// <summary>
        /// Byte length of the live block: 23 two-byte values, matching quantity1 = 23 in the poll
        /// and in each read-back request.
        /// </summary>
        private const int pyromini_memory_size = 23 * 2;    // 46 registers
        /// <summary>
        /// Byte length of the calibration block: 15 two-byte values, matching quantity1 = 15 in the
        /// calibration read. iMode (28) uses the last two bytes.
        /// </summary>
        private const int pyromini_cal_memory_size = 15 * 2;    // 30 registers

        /// <summary>
        /// Receives the live block from the repeating poll and from every read-and-write request,
        /// and Process decodes it. Requests hold a reference to this array through data1, so it is
        /// allocated once and not replaced while requests are queued.
        /// </summary>
        protected byte[] _ReadData;
        /// <summary>
        /// Staging area for outgoing live-block writes. Each write method fills only its own bytes
        /// and selects them through index2 and quantity2; the other bytes keep whatever an earlier
        /// call left there.
        /// </summary>
        protected byte[] _WriteData;
        /// <summary>
        /// Receives the calibration block. ProcessCal also overwrites byte 19 here to sign-extend
        /// V_OTS.
        /// </summary>
        protected byte[] _CalReadData;
        /// <summary>
        /// Staging area for calibration writes, shared by WriteDCC, WriteCalibration and WriteMode
        /// at separate offsets.
        /// </summary>
        protected byte[] _CalWriteData;
        public pyromini_t data;
        public pyromini_cal_t caldata;
        protected InterfaceRequestList _RequestList;

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="SlaveAddress">modbus address of device</param>
        /// <param name="RequestList">modbus request queue</param>
        public PelbemexPyroMini(byte SlaveAddress, InterfaceRequestList RequestList)
            : base()
        {
            this.id = OEM_Info.OEM.PyroMini;
            this.data_valid = false;
            this.data = new pyromini_t();
            this.caldata = new pyromini_cal_t();

            this._SlaveAddress = SlaveAddress;
            this._RequestList = RequestList;

            // read serial number (not included in block)
            InterfaceRequest SerialSource = new InterfaceRequest();
            // Queued first, with no data buffer and no onfinish handler, and marked non-repeating.
            SerialSource.command = (byte)Interface_Commands.MB_UC;
            SerialSource.slave = SlaveAddress;
            SerialSource.repeat = false;
            SerialSource.attempt = 0;
            this._RequestList.InsertAtEnd(SerialSource);

            // allocate memory
            this._ReadData = new byte[pyromini_memory_size];
            this._WriteData = new byte[pyromini_memory_size];
            this._CalReadData = new byte[pyromini_cal_memory_size];
            this._CalWriteData = new byte[pyromini_cal_memory_size];

            // read temperatures and various other live values
            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.command = (byte)Interface_Commands.MB_RD;
            AddressSource.slave = SlaveAddress;
            AddressSource.address1 = (ushort)pyromini_address_t.aModbusAddr;
            // The request keeps this array reference, so each completed poll refills the same
            // buffer that Process decodes and GetReadDataAddress returns.
            AddressSource.data1 = this._ReadData;
            AddressSource.index1 = 0;
            // 23 values from address 0 fill all 46 bytes of _ReadData, which covers every
            // pyromini_index_t offset up to iAL2HYS (bytes 44 and 45).
            AddressSource.quantity1 = 23;
            AddressSource.onfinish = new InterfaceRequestFunction(this.Process);
            // Marked repeating, like the calibration read below. The write methods queue their own
            // requests and never alter this one.
            AddressSource.repeat = true;
            AddressSource.attempt = 0;
            this._RequestList.InsertAtEnd(AddressSource);

            // read calibration block (circumvents major limitation of two interleaving funtion fields)
            InterfaceRequest CalSource = new InterfaceRequest();
            CalSource.command = (byte)Interface_Commands.MB_RD;
            CalSource.slave = SlaveAddress;
            CalSource.address1 = (ushort)pyromini_cal_address_t.aDACA_Lo;
            CalSource.data1 = this._CalReadData;
            CalSource.index1 = 0;
            // 15 values from address 62 fill the 30 bytes of _CalReadData; the last pair is the
            // mode.
            CalSource.quantity1 = 15;
            CalSource.onfinish = new InterfaceRequestFunction(this.ProcessCal);
            CalSource.repeat = true;
            CalSource.attempt = 0;
            this._RequestList.InsertAtEnd(CalSource);
        }

        /// <summary>
        /// Finalizer, which the garbage collector runs on its finalizer thread at a time it
        /// chooses. It asks the request list to drop the requests for this slave address and
        /// releases the four buffers.
        /// </summary>
        ~PelbemexPyroMini()
        {
            this._RequestList.RemoveSlave(this._SlaveAddress);
            this._ReadData = null;
            this._WriteData = null;
            this._CalReadData = null;
            this._CalWriteData = null;
        }

        /// <summary>
        /// Returns the live buffer itself, not a copy. A caller therefore sees the bytes as
        /// requests fill them, and any change the caller makes is decoded by the next Process call.
        /// </summary>
        public byte[] GetReadDataAddress()
        {
            return this._ReadData;
        }

        /// <summary>
        /// Stages emissivity, reflected temperature and status at byte offsets 20 to 25. Emissivity
        /// is scaled by 10000 and truncated: 0.5 becomes 5000 (0x1388, bytes 0x88 then 0x13).
        /// Reflected temperature is scaled by 10 and rounded: -20.0 becomes -200, stored as 0xFF38
        /// (bytes 0x38 then 0xFF), which Process turns back into -20.0.
        /// </summary>
        protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
        {
            this._WriteData[(int)pyromini_index_t.iEmissivity] = (byte)(UInt16)(Emissivity * 10000);
            this._WriteData[(int)pyromini_index_t.iEmissivity + 1] = (byte)((UInt16)(Emissivity * 10000) >> 8);
            // Math.Round without a mode rounds halves to even. For example, 2.25 scales to 22.5,
            // rounds to 22 and reads back as 2.2.
            this._WriteData[(int)pyromini_index_t.iReflectedTemp] = (byte)(UInt16)(Int16)Math.Round(ReflectedTemp * 10, 0);
            this._WriteData[(int)pyromini_index_t.iReflectedTemp + 1] = (byte)((UInt16)(Int16)Math.Round(ReflectedTemp * 10, 0) >> 8);

            // Only bit 0x0080 of the status low byte is changed; every other bit is copied from
            // the last polled or staged SystemStatus, so a status that is stale or zeroed after
            // failures is written back as it stands.
            if (ReflectedTempEnable)
            {
                this._WriteData[(int)pyromini_index_t.iSystemStatus] = (byte)(this.data.SystemStatus | (int)status_flags_t.TB_EN_f);
                this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
            }
            else
            {
                this._WriteData[(int)pyromini_index_t.iSystemStatus] = (byte)(this.data.SystemStatus & ~(int)status_flags_t.TB_EN_f);
                this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
            }

            // Later writes build on the staged status until the next poll reads it back.
            this.data.SystemStatus = (UInt16)(this._WriteData[(int)pyromini_index_t.iSystemStatus] + (this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] << 8));

            // Writes three values from offset 20 (emissivity, reflected temperature, status) and
            // reads all 23 back into _ReadData. The onfinish handler is ProcessWrite, not Process,
            // so the read-back bytes reach data only when the next poll completes.
            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_RW;
            AddressSource.data1 = this._ReadData;
            AddressSource.index1 = 0;
            AddressSource.address1 = (int)pyromini_index_t.iModbusAddr;
            AddressSource.quantity1 = 23;
            AddressSource.data2 = this._WriteData;
            AddressSource.index2 = (int)pyromini_index_t.iEmissivity;
            AddressSource.address2 = (int)pyromini_index_t.iEmissivity;
            AddressSource.quantity2 = 3;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        /// <summary>
        /// Packs the serial number into bits 0 to 19, the sensor type into bits 20 to 23 and the
        /// field of view into bits 24 to 31, the layout Process unpacks. Example: type 3, FOV 5 and
        /// serial 0x12345 give 0x05312345, bytes 0x45 0x23 0x31 0x05. The parts are ORed without
        /// masking, so a serial above 0xFFFFF or a type above 15 spills into the neighbouring
        /// field.
        /// </summary>
        public void WriteSerialNo_FOV(byte sentype, byte fov, uint serialno)
        {
            uint tmp = serialno;
            tmp |= (uint)fov << 24;
            tmp |= (uint)sentype << 20;

            // Stages the bytes in the live-block write buffer at their own offset 2, apart from
            // the calibration writes.
            this._WriteData[(int)pyromini_index_t.iSensorid + 0] = (byte)tmp;
            this._WriteData[(int)pyromini_index_t.iSensorid + 1] = (byte)(tmp >> 8);
            this._WriteData[(int)pyromini_index_t.iSensorid + 2] = (byte)(tmp >> 16);
            this._WriteData[(int)pyromini_index_t.iSensorid + 3] = (byte)(tmp >> 24);

            // Write-only request with no data1: two values from offset 2. The new identity appears
            // in data after the next poll.
            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_MW;
            AddressSource.data2 = this._WriteData;
            AddressSource.index2 = (int)pyromini_index_t.iSensorid;
            AddressSource.address2 = (int)pyromini_address_t.aSensorid;
            AddressSource.quantity2 = 2;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        /// <summary>
        /// Stages the limits in tenths of a degree as signed 16-bit values at offsets 30 to 33, so
        /// each limit must lie within -3276.8 to 3276.7 to pass the Int16 cast. For example, 1000.0
        /// becomes 10000 (0x2710, bytes 0x10 then 0x27). The request writes these two values and
        /// reads the whole block back, as WriteCompensation does.
        /// </summary>
        protected void WriteTemperatureRange(float T_Low, float T_High)
        {
            this._WriteData[(int)pyromini_index_t.iT_Low + 0] = (byte)(UInt16)(Int16)Math.Round(T_Low * 10, 0);
            this._WriteData[(int)pyromini_index_t.iT_Low + 1] = (byte)((UInt16)(Int16)Math.Round(T_Low * 10, 0) >> 8);
            this._WriteData[(int)pyromini_index_t.iT_High + 0] = (byte)(UInt16)(Int16)Math.Round(T_High * 10, 0);
            this._WriteData[(int)pyromini_index_t.iT_High + 1] = (byte)((UInt16)(Int16)Math.Round(T_High * 10, 0) >> 8);

            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_RW;
            AddressSource.data1 = this._ReadData;
            AddressSource.index1 = 0;
            AddressSource.address1 = (int)pyromini_index_t.iModbusAddr;
            AddressSource.quantity1 = 23;
            AddressSource.data2 = this._WriteData;
            AddressSource.index2 = (int)pyromini_index_t.iT_Low;
            AddressSource.address2 = (int)pyromini_index_t.iT_Low;
            AddressSource.quantity2 = 2;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        /// <summary>
        /// Stages the two raw values low byte first at calibration offsets 0 to 3 and writes them
        /// as two values from address 62. ProcessCal shows them after the repeating calibration
        /// read next completes.
        /// </summary>
        public void WriteDCC(ushort DACA_Lo, ushort DACA_Hi)
        {
            this._CalWriteData[(int)pyromini_cal_index_t.iDACA_Lo + 0] = (byte)DACA_Lo;
            this._CalWriteData[(int)pyromini_cal_index_t.iDACA_Lo + 1] = (byte)(DACA_Lo >> 8);
            this._CalWriteData[(int)pyromini_cal_index_t.iDACA_Hi + 0] = (byte)DACA_Hi;
            this._CalWriteData[(int)pyromini_cal_index_t.iDACA_Hi + 1] = (byte)(DACA_Hi >> 8);

            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_MW;
            AddressSource.data2 = this._CalWriteData;
            AddressSource.index2 = (int)pyromini_cal_index_t.iDACA_Lo;
            AddressSource.address2 = (int)pyromini_cal_address_t.aDACA_Lo;
            AddressSource.quantity2 = 2;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);            
        }

        /// <summary>
        /// Both values are scaled by 10000 and the casts truncate. Gain 1.0 becomes 10000 (bytes
        /// 0x10 0x27); offset -0.25 becomes -2500, stored as 0xF63C (bytes 0x3C 0xF6). ProcessCal
        /// reads both as signed 16-bit, so a gain reads back unchanged only up to 3.2767.
        /// </summary>
        public void WriteCalibration(float Gain, float Offset)
        {
            this._CalWriteData[(int)pyromini_cal_index_t.iGain + 0] = (byte)(UInt16)(Gain * 10000);
            this._CalWriteData[(int)pyromini_cal_index_t.iGain + 1] = (byte)((UInt16)(Gain * 10000) >> 8);
            this._CalWriteData[(int)pyromini_cal_index_t.iOffset + 0] = (byte)(UInt16)(Int16)(Offset * 10000);
            this._CalWriteData[(int)pyromini_cal_index_t.iOffset + 1] = (byte)((UInt16)(Int16)(Offset * 10000) >> 8);

            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_MW;
            AddressSource.data2 = this._CalWriteData;
            AddressSource.index2 = (int)pyromini_cal_index_t.iGain;
            AddressSource.address2 = (int)pyromini_cal_address_t.aGain;
            AddressSource.quantity2 = 2;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        /// <summary>
        /// Writes one value to address 90: the mode number in the low byte and zero in the high
        /// byte. ProcessCal reads back only the low byte into OutputMode.
        /// </summary>
        public void WriteMode(mode_t NewMode)
        {
            this._CalWriteData[(int)pyromini_cal_index_t.iMode + 0] = (byte)NewMode;
            this._CalWriteData[(int)pyromini_cal_index_t.iMode + 1] = 0;

            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_WR;
            AddressSource.data2 = this._CalWriteData;
            AddressSource.index2 = (int)pyromini_cal_index_t.iMode;
            AddressSource.address2 = (int)pyromini_cal_address_t.aMode;
            AddressSource.quantity2 = 1;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        protected void WriteProcessing(float AveragePeriod, float HoldPeriod, ProcessingType HoldMode)
        {
            // Maps the hold mode onto two status bits the same way Process decodes them. Peak sets
            // both HOLDP_f and PK_VL_f. Valley sets HOLDP_f and clears PK_VL_f. Any other value
            // clears HOLDP_f and sets PK_VL_f. The high status byte is copied unchanged from
            // data.SystemStatus.
            switch (HoldMode)
            {
                case ProcessingType.HoldPeak:
                    this._WriteData[(int)pyromini_index_t.iSystemStatus] = (byte)(data.SystemStatus | (int)status_flags_t.PK_VL_f | (int)status_flags_t.HOLDP_f);
                    this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;
                case ProcessingType.HoldValley:
                    this._WriteData[(int)pyromini_index_t.iSystemStatus] = (byte)((this.data.SystemStatus & ~(int)status_flags_t.PK_VL_f) | (int)status_flags_t.HOLDP_f);
                    this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;
                default:
                    this._WriteData[(int)pyromini_index_t.iSystemStatus] = (byte)((this.data.SystemStatus & ~(int)status_flags_t.HOLDP_f) | (int)status_flags_t.PK_VL_f);
                    this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;
            }

            // Later writes build on the staged status until the next poll reads it back.
            this.data.SystemStatus = (UInt16)(this._WriteData[(int)pyromini_index_t.iSystemStatus] + (this._WriteData[(int)pyromini_index_t.iSystemStatus + 1] << 8));

            // A zero period is sent as raw 1 rather than 0, which Process reports as 0.05 s. Other
            // periods are scaled by 20 and truncated: 0.12 s gives 2.4, stored as 2 and read back
            // as 0.1 s.
            if (AveragePeriod == 0)
            {
                this._WriteData[(int)pyromini_index_t.iAveragePeriod] = 1;
                this._WriteData[(int)pyromini_index_t.iAveragePeriod + 1] = 0;
            }
            else
            {
                // Process divides the register value by 20, so the period it reports is in
                // seconds, for example 50 becomes 2.5 and 30 becomes 1.5.
                this._WriteData[(int)pyromini_index_t.iAveragePeriod] = (byte)(UInt16)(AveragePeriod * 20);
                this._WriteData[(int)pyromini_index_t.iAveragePeriod + 1] = (byte)((UInt16)(AveragePeriod * 20) >> 8);
            }
            // The same rule applies to the hold period: zero is sent as raw 1, that is 0.05 s.
            if (HoldPeriod == 0)
            {
                this._WriteData[(int)pyromini_index_t.iHoldPeriod] = 1;
                this._WriteData[(int)pyromini_index_t.iHoldPeriod + 1] = 0;
            }
            else
            {
                this._WriteData[(int)pyromini_index_t.iHoldPeriod] = (byte)(UInt16)(HoldPeriod * 20);
                this._WriteData[(int)pyromini_index_t.iHoldPeriod + 1] = (byte)((UInt16)(HoldPeriod * 20) >> 8);
            }

            // Writes three values from offset 24 (status, average period, hold period) and reads
            // the whole block back into _ReadData.
            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_RW;
            AddressSource.data1 = this._ReadData;
            AddressSource.index1 = 0;
            AddressSource.address1 = (int)pyromini_index_t.iModbusAddr;
            AddressSource.quantity1 = 23;
            AddressSource.data2 = this._WriteData;
            AddressSource.index2 = (int)pyromini_index_t.iSystemStatus;
            AddressSource.address2 = (int)pyromini_index_t.iSystemStatus;
            AddressSource.quantity2 = 3;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            AddressSource.onfinish = new InterfaceRequestFunction(this.ProcessWrite);
            this._RequestList.InsertNext(AddressSource);
        }

        /// <summary>
        /// Writes one value to address 0, with the new address in the low byte. No onfinish is set,
        /// and _SlaveAddress is not changed here, so later requests from this object still carry
        /// the old slave address.
        /// </summary>
        protected void WriteModbusAddress(byte ModbusAddress)
        {
            this._WriteData[(int)pyromini_index_t.iModbusAddr + 0] = ModbusAddress;
            this._WriteData[(int)pyromini_index_t.iModbusAddr + 1] = 0;
            InterfaceRequest AddressSource = new InterfaceRequest();
            AddressSource.slave = this._SlaveAddress;
            AddressSource.command = (byte)Interface_Commands.MB_WR;
            AddressSource.data2 = this._WriteData;
            AddressSource.index2 = (int)pyromini_index_t.iModbusAddr + 0;
            AddressSource.address2 = (int)pyromini_address_t.aModbusAddr + 0;
            AddressSource.quantity2 = 1;
            AddressSource.repeat = false;
            AddressSource.attempt = 0;
            this._RequestList.InsertNext(AddressSource);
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
            return (false);
        }
        protected bool RelayAlarm(Alarm.AlNum Number)
        {
            return (false);
        }
        protected bool CheckAlarms()
        {
            return (false);
        }

        /// <summary>
        /// Looks up one value by exact, case-sensitive name and returns it boxed. A nullable float
        /// without a value boxes to null, so readings blanked by Process come back as null. A null
        /// Name throws NullReferenceException from Name.Equals, and an unknown name throws
        /// ArgumentException.
        /// </summary>
        public override object Get(string Name)
        {
            if (Name.Equals("ModbusAddr"))
                return this.data.ModbusAddr;

            if (Name.Equals("SenType"))
                return this.data.SenType;

            if (Name.Equals("SenFOV"))
                return this.data.SenFOV;

            if (Name.Equals("SerialNo"))
                return this.data.SerialNo;

            if (Name.Equals("Temperature"))
                return this.data.Temperature;

            if (Name.Equals("SensorTemp"))
                return this.data.SensorTemp;

            if (Name.Equals("MaxTemp"))
                return this.data.MaxTemp;

            if (Name.Equals("MinTemp"))
                return this.data.MinTemp;

            if (Name.Equals("AverageTemp"))
                return this.data.AverageTemp;

            if (Name.Equals("FilteredTemp"))
                return this.data.FilteredTemp;

            if (Name.Equals("PCBTemp"))
                return this.data.PCBTemp;

            if (Name.Equals("ReflectedTemp"))
                return this.data.ReflectedTemp;

            if (Name.Equals("T_Low"))
                return this.data.T_Low;

            if (Name.Equals("T_High"))
                return this.data.T_High;

            if (Name.Equals("SystemStatus"))
                return this.data.SystemStatus;

            if (Name.Equals("AveragePeriod"))
                return this.data.AveragePeriod;

            if (Name.Equals("HoldPeriod"))
                return this.data.HoldPeriod;

            if (Name.Equals("Emissivity"))
                return this.data.Emissivity;

            if (Name.Equals("AL1SP"))
                return this.data.AL1SP;

            if (Name.Equals("AL1HYS"))
                return this.data.AL1HYS;

            if (Name.Equals("AL2SP"))
                return this.data.AL2SP;

            if (Name.Equals("AL2HYS"))
                return this.data.AL2HYS;

            if (Name.Equals("AL1STA0"))
                return this.data.AL1STA0;

            if (Name.Equals("AL2STA0"))
                return this.data.AL2STA0;

            if (Name.Equals("AL1STA1"))
                return this.data.AL1STA1;

            if (Name.Equals("AL2STA1"))
                return this.data.AL2STA1;

            if (Name.Equals("DACA_Lo"))
                return this.caldata.DACA_Lo;

            if (Name.Equals("DACA_Hi"))
                return this.caldata.DACA_Hi;

            if (Name.Equals("Gain"))
                return this.caldata.Gain;

            if (Name.Equals("Offset"))
                return this.caldata.Offset;

            if (Name.Equals("kA"))
                return this.caldata.kA;

            if (Name.Equals("kO"))
                return this.caldata.kO;

            if (Name.Equals("Threshold"))
                return this.caldata.Threshold;

            if (Name.Equals("V_ATS"))
                return this.caldata.V_ATS;

            if (Name.Equals("V_OTS"))
                return this.caldata.V_OTS;

            if (Name.Equals("L_A"))
                return this.caldata.L_A;

            if (Name.Equals("L_O"))
                return this.caldata.L_O;

            if (Name.Equals("OutputMode"))
                return this.caldata.OutputMode;

            // The range constants are returned whether or not any poll has succeeded.
            if (Name.Equals("RangeMin"))
                return PelbemexPyroMini.RangeMin;

            if (Name.Equals("RangeMax"))
                return PelbemexPyroMini.RangeMax;

            if (Name.Equals("ReflectedOnOff"))
                return this.data.ReflectedOnOff;

            if (Name.Equals("HoldMode"))
                return this.data.HoldMode;

            // fail parameter does not exist
            throw new ArgumentException("Parameter does not exist", "Name");
        }

        /// <summary>
        /// Dispatches a command name to a method and casts each args entry by unboxing. The boxed
        /// type must match exactly, so passing a double or an int where a float is expected throws
        /// InvalidCastException, and too few args throws IndexOutOfRangeException. Write commands
        /// return null once the request is queued, not when the device has answered.
        /// </summary>
        public override object Command(string command, params object[] args)
        {
            if (string.Equals(command, "WriteCompensation"))
            {
                this.WriteCompensation((float)args[0], (float)args[1], (bool)args[2]);
                return null;
            }

            if (string.Equals(command, "WriteSerialNo_FOV"))
            {
                this.WriteSerialNo_FOV((byte)args[0], (byte)args[1], (uint)args[2]);
                return null;
            }

            if (string.Equals(command, "WriteTemperatureRange"))
            {
                this.WriteTemperatureRange((float)args[0], (float)args[1]);
                return null;
            }

            if (string.Equals(command, "WriteDCC"))
            {
                this.WriteDCC((ushort)args[0], (ushort)args[1]);
                return null;
            }

            if (string.Equals(command, "WriteCalibration"))
            {
                this.WriteCalibration((float)args[0], (float)args[1]);
                return null;
            }

            if (string.Equals(command, "WriteMode"))
            {
                this.WriteMode((mode_t)args[0]);
                return null;
            }

            if (string.Equals(command, "WriteProcessing"))
            {
                this.WriteProcessing((float)args[0], (float)args[1], (ProcessingType)args[2]);
                return null;
            }

            if (string.Equals(command, "WriteModbusAddress"))
            {
                this.WriteModbusAddress((byte)args[0]);
                return null;
            }

            if (string.Equals(command, "WriteAlarmSettings"))
            {
                this.WriteAlarmSettings((Alarm.AlNum)args[0], (Alarm.AlType)args[1], (Alarm.AlResetType)args[2], (AlTemperature)args[3], (float)args[4], (float)args[5]);
                return null;
            }

            if (string.Equals(command, "AcknowledgeAlarms"))
            {
                this.AcknowledgeAlarms();
                return null;
            }
            if (string.Equals(command, "ResetAlarms"))
            {
                this.ResetAlarms();
                return null;
            }
            if (string.Equals(command, "VisibleAlarms"))
            {
                return this.VisibleAlarm((Alarm.AlNum)args[0]);
            }
            if (string.Equals(command, "RelayAlarms"))
            {
                return this.RelayAlarm((Alarm.AlNum)args[0]);
            }
            if (string.Equals(command, "CheckAlarms"))
            {
                return this.CheckAlarms();
            }

            // fail invalid command
            throw new ArgumentException("Invalid command", command);
        }

        /// <summary>
        /// Completion handler for the write requests that set onfinish. It decodes nothing; it
        /// returns 1 once the list's FailCount reaches 5 and 0 otherwise.
        /// </summary>
        protected uint ProcessWrite(uint arg)
        {
            if (this._RequestList.FailCount() >= 5)
                return 1;

            return 0;
        }

        /// <summary>
        /// Completion handler of the repeating live poll. With no failures it decodes every field
        /// from _ReadData. With 1 to 9 failures it changes nothing, so data keeps the last good
        /// values. At 10 or more it blanks the readings and marks data invalid. It returns 0 in
        /// every case.
        /// </summary>
        protected override uint Process(uint arg)
        {
            if (this._RequestList.FailCount() == 0)
            {
                // Before the new alarm status words are decoded, the previous ones move to AL1STA1
                // and AL2STA1, giving callers one poll of history.
                this.data.AL1STA1 = this.data.AL1STA0;
                this.data.AL2STA1 = this.data.AL2STA0;

                this.data.ModbusAddr = this._ReadData[(int)pyromini_index_t.iModbusAddr];
                this.data.SenType = (byte)(this._ReadData[(int)pyromini_index_t.iSensorid + 2] >> 4);
                // Offsets 2 to 5 hold the packed identity that WriteSerialNo_FOV writes. The upper
                // nibble of byte 4 is the type; its lower nibble, with bytes 3 and 2, forms the
                // 20-bit serial; byte 5 is the field of view.
                this.data.SerialNo = (uint)((this._ReadData[(int)pyromini_index_t.iSensorid + 2] & 0x0F) << 16) + (uint)(this._ReadData[(int)pyromini_index_t.iSensorid + 1] << 8) + this._ReadData[(int)pyromini_index_t.iSensorid];
                this.data.SenFOV = this._ReadData[(int)pyromini_index_t.iSensorid + 3];
                // Each temperature is a little-endian signed 16-bit value in tenths. Bytes 0xE2
                // 0x04 give 1250, that is 125.0; bytes 0x38 0xFF give -200, that is -20.0.
                this.data.Temperature = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iTemperature + 1] << 8) + this._ReadData[(int)pyromini_index_t.iTemperature + 0])) / 10.0f;
                this.data.SensorTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iSensorTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iSensorTemp + 0])) / 10.0f;
                this.data.MaxTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iMaxTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iMaxTemp + 0])) / 10.0f;
                this.data.MinTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iMinTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iMinTemp + 0])) / 10.0f;
                this.data.AverageTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iAverageTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAverageTemp + 0])) / 10.0f;
                this.data.FilteredTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iFilteredTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iFilteredTemp + 0])) / 10.0f;
                this.data.PCBTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iPCBTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iPCBTemp + 0])) / 10.0f;
                this.data.ReflectedTemp = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iReflectedTemp + 1] << 8) + this._ReadData[(int)pyromini_index_t.iReflectedTemp + 0])) / 10.0f;
                this.data.T_Low = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iT_Low + 1] << 8) + this._ReadData[(int)pyromini_index_t.iT_Low + 0])) / 10.0f;
                this.data.T_High = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iT_High + 1] << 8) + this._ReadData[(int)pyromini_index_t.iT_High + 0])) / 10.0f;
                this.data.AL1SP = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iAL1SP + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL1SP + 0])) / 10.0f;
                this.data.AL1HYS = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iAL1HYS + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL1HYS + 0])) / 10.0f;
                this.data.AL2SP = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iAL2SP + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL2SP + 0])) / 10.0f;
                this.data.AL2HYS = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iAL2HYS + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL2HYS + 0])) / 10.0f;
                this.data.SystemStatus = (UInt16)((this._ReadData[(int)pyromini_index_t.iSystemStatus + 1] << 8) + this._ReadData[(int)pyromini_index_t.iSystemStatus + 0]);
                // Periods are unsigned and counted in twentieths of a second. Raw 1, which
                // WriteProcessing sends for zero, reads as 0.05.
                this.data.AveragePeriod = (float)((this._ReadData[(int)pyromini_index_t.iAveragePeriod + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAveragePeriod + 0]) / 20;
                this.data.HoldPeriod = (float)((this._ReadData[(int)pyromini_index_t.iHoldPeriod + 1] << 8) + this._ReadData[(int)pyromini_index_t.iHoldPeriod + 0]) / 20;
                // Hold off is reported whenever HOLDP_f is clear, whatever PK_VL_f holds.
                if ((this.data.SystemStatus & (int)status_flags_t.HOLDP_f) == 0)
                    this.data.HoldMode = ProcessingType.HoldOff;
                else if ((this.data.SystemStatus & (int)status_flags_t.PK_VL_f) != 0)
                    this.data.HoldMode = ProcessingType.HoldPeak;
                else
                    this.data.HoldMode = ProcessingType.HoldValley;
                if ((this.data.SystemStatus & (int)status_flags_t.TB_EN_f) != 0)
                    this.data.ReflectedOnOff = 1;
                else
                    this.data.ReflectedOnOff = 0;
                this.data.Emissivity = (float)((Int16)((this._ReadData[(int)pyromini_index_t.iEmissivity + 1] << 8) + this._ReadData[(int)pyromini_index_t.iEmissivity + 0])) / 10000.0f;
                this.data.AL1STA0 = (UInt16)((this._ReadData[(int)pyromini_index_t.iAL1STA0 + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL1STA0 + 0]);
                this.data.AL2STA0 = (UInt16)((this._ReadData[(int)pyromini_index_t.iAL2STA0 + 1] << 8) + this._ReadData[(int)pyromini_index_t.iAL2STA0 + 0]);
                // On the first good poll after start or after blanking, the history words take the
                // fresh values, so no alarm change shows on that poll.
                if (this.data_valid == false)
                {
                    this.data.AL1STA1 = this.data.AL1STA0;
                    this.data.AL2STA1 = this.data.AL2STA0;
                }
                this.data_valid = true;
            }
            else
            {
                // The identity fields are still decoded from whatever bytes _ReadData holds.
                // Readings become null, and status, periods, emissivity and the alarm words become
                // zero.
                if (this._RequestList.FailCount() >= 10)
                {
                    this.data.ModbusAddr = this._ReadData[(int)pyromini_index_t.iModbusAddr];
                    this.data.SenType = (byte)(this._ReadData[(int)pyromini_index_t.iSensorid + 2] >> 4);
                    this.data.SerialNo = (uint)((this._ReadData[(int)pyromini_index_t.iSensorid + 2] & 0x0F) << 16) + (uint)(this._ReadData[(int)pyromini_index_t.iSensorid + 1] << 8) + this._ReadData[(int)pyromini_index_t.iSensorid];
                    this.data.SenFOV = this._ReadData[(int)pyromini_index_t.iSensorid + 3];
                    this.data.Temperature = null;
                    this.data.SensorTemp = null;
                    this.data.MaxTemp = null;
                    this.data.MinTemp = null;
                    this.data.AverageTemp = null;
                    this.data.FilteredTemp = null;
                    this.data.PCBTemp = null;
                    this.data.ReflectedTemp = null;
                    this.data.T_Low = null;
                    this.data.T_High = null;
                    this.data.AL1SP = null;
                    this.data.AL1HYS = null;
                    this.data.AL2SP = null;
                    this.data.AL2HYS = null;
                    this.data.SystemStatus = 0;
                    this.data.AveragePeriod = 0;
                    this.data.HoldMode = ProcessingType.HoldOff;
                    this.data.ReflectedOnOff = 0;
                    this.data.HoldPeriod = 0;
                    this.data.Emissivity = 0.0f;
                    this.data.AL1STA0 = 0;
                    this.data.AL2STA0 = 0;
                    // The history words are zeroed only if data was already invalid. On the first
                    // blanking they keep their earlier values.
                    if (this.data_valid == false)
                    {
                        this.data.AL1STA1 = this.data.AL1STA0;
                        this.data.AL2STA1 = this.data.AL2STA0;
                    }
                    this.data_valid = false;
                }
            }
            return 0;
        }

        /// <summary>
        /// command to read calibration parameters once
        /// </summary>
        /// <param name="arg">unused</param>
        /// <returns>0 success, 1 on error</returns>
        public uint ProcessCal(uint arg)
        {
            // Completion handler of the repeating calibration read, with the same failure rule as
            // Process: no failures decode, 1 to 9 keep the old values, 10 or more blank. It has no
            // validity flag, leaves Threshold unchanged when blanking, and returns 0 in every
            // case.
            if (this._RequestList.FailCount() == 0)
            {
                this.caldata.Gain = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.iGain + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iGain + 0])) / 10000.0f;
                this.caldata.Offset = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.iOffset + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iOffset + 0])) / 10000.0f;
                // kA and kO are signed raw values divided by RangeMax, so raw 1000 gives 1.0. L_A
                // and L_O are divided by 100. V_ATS is multiplied by 10e-6, that is 0.00001, so
                // raw 100 gives 0.001.
                this.caldata.kA = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.ikA + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.ikA + 0])) / (float)RangeMax;
                this.caldata.kO = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.ikO + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.ikO + 0])) / (float)RangeMax;
                this.caldata.Threshold = (UInt16)((this._CalReadData[(int)pyromini_cal_index_t.iThreshold + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iThreshold + 0]);
                this.caldata.L_A = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.iL_A + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iL_A + 0])) / 100.0f;
                this.caldata.L_O = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.iL_O + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iL_O + 0])) / 100.0f;
                this.caldata.V_ATS = (float)((Int16)((this._CalReadData[(int)pyromini_cal_index_t.iV_ATS + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iV_ATS + 0])) * 10e-6f;
                // V_OTS is a 24-bit signed value in bytes 16 to 18; byte 19 of the receive buffer
                // is overwritten with its sign extension before the four bytes are combined. Bytes
                // 0x00 0x00 0x80 become 0xFF800000, that is -8388608, giving -83886.08. Bytes 0x10
                // 0x27 0x00 give 10000, that is 100.
                if ((this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 2] & 0x80) != 0)
                    this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 3] = (byte)0xFF;
                else
                    this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 3] = (byte)0x00;

                this.caldata.V_OTS = (float)((Int32)((this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 3] << 24) + (this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 2] << 16) + (this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 1] << 8) + (this._CalReadData[(int)pyromini_cal_index_t.iV_OTS + 0] << 0))) * 0.01f;
                this.caldata.DACA_Lo = (UInt16)((this._CalReadData[(int)pyromini_cal_index_t.iDACA_Lo + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iDACA_Lo + 0]);
                this.caldata.DACA_Hi = (UInt16)((this._CalReadData[(int)pyromini_cal_index_t.iDACA_Hi + 1] << 8) + this._CalReadData[(int)pyromini_cal_index_t.iDACA_Hi + 0]);
                // Only the low byte of the mode register is used, matching what WriteMode writes.
                this.caldata.OutputMode = (mode_t)this._CalReadData[(int)pyromini_cal_index_t.iMode];

            }
            else
            {
                if (this._RequestList.FailCount() >= 10)
                {
                    this.caldata.Gain = null;
                    this.caldata.Offset = null;
                    this.caldata.kA = null;
                    this.caldata.kO = null;
                    this.caldata.L_O = null;
                    this.caldata.L_A = null;
                    this.caldata.V_ATS = null;
                    this.caldata.V_OTS = null;
                    this.caldata.DACA_Lo = 0;
                    this.caldata.DACA_Hi = 0;
                    this.caldata.OutputMode = mode_t.Normal;
                }
            }

            return 0;
        }
    }
}

/*
 * Drives one temperature sensor over Modbus through a request list it shares with other devices.
 * The constructor queues a probe, then three repeating reads that fill byte buffers for a main
 * block, a calibration block and a compensation block. After each poll, Process, ProcessCal or
 * ProcessComp decodes its buffer into data, caldata or compdata. Settings are packed low byte
 * first into matching write buffers, at the same offsets the reads use, and sent as one-shot
 * requests inserted with InsertNext. Callers read values by name through Get and start writes by
 * name through Command. Each callback acts on the list's FailCount: zero decodes, ten or more
 * blanks the readings, and counts in between keep the last values.
 */
using System;
using System.Linq;

namespace RalsaRo
{
    /// <summary>
    /// Each instance serves one slave address. Its repeating polls hold references to this
    /// instance's buffers and callback methods, so those buffers are shared with the interface for
    /// the object's lifetime.
    /// </summary>
    class PelbemexExTemp : PelbemexModbusDevice
    {
#region "Constants"
        /// <summary>
        /// The fixed range is only reported through Get as RangeMin and RangeMax; no write or
        /// decode here clamps values to it.
        /// </summary>
        private const float RangeMin = -20.0F;
        private const float RangeMax = 1000.0F;
#endregion "Constants"


#region "Declarations"	
        /// <summary>
        /// Receives the 23 registers of the main block, two bytes per register, low byte first. The
        /// repeating poll and every combined read/write request hold this same array, so it must
        /// not be replaced after construction.
        /// </summary>
        protected byte[] _ReadData;
        /// <summary>
        /// Stages main-block writes at the same byte offsets as _ReadData, so a request can point
        /// index2 at a field's read offset. Bytes outside the current write keep whatever an
        /// earlier write left in them.
        /// </summary>
        protected byte[] _WriteData;

        /// <summary>
        /// Calibration buffers, indexed from 0 at register address 0x3E. ProcessCal also patches
        /// _CalReadData in place when it sign-extends V_OTS.
        /// </summary>
        protected byte[] _CalReadData;
        protected byte[] _CalWriteData;

        /// <summary>
        /// Compensation buffers, indexed from 0 at register address 0x74. ProcessComp patches byte
        /// 7 of _CompReadData in place when it sign-extends V_COMP.
        /// </summary>
        protected byte[] _CompReadData;
        protected byte[] _CompWriteData;

        /// <summary>
        /// These decoded views change only inside the three callbacks. The write methods leave them
        /// alone, except that WriteCompensation and WriteProcessing update data.SystemStatus.
        /// </summary>
        public extemp_t data;
        public extemp_cal_t caldata;
        public extemp_comp_t compdata;

        /// <summary>
        /// Shared with other devices. Its FailCount decides how every callback here treats the last
        /// reply.
        /// </summary>
        protected InterfaceRequestList _RequestList;

        //--- Data table sizes ---//
        private const int extemp_memory_size = 46;	
        /// <summary>
        /// 30 bytes are the 15 registers from 0x3E through 0x5A. 8 bytes are the 4 registers read
        /// from 0x74, which includes the byte that ProcessComp rebuilds at offset 7.
        /// </summary>
        private const int extemp_cal_memory_size = 30; //from 62 to 90		
        private const int extemp_comp_memory_size = 8; //from 116 to 120	
#endregion "Declarations"

        /// <summary>
        /// This block starts at address 0, so each address equals the byte offset of the same field
        /// in extemp_index_t. Sensorid is four bytes, so the next field starts at 0x06 instead of
        /// 0x04.
        /// </summary>
        public enum extemp_address_t
        {
            // Data Addresses
            aModbusAddr = 0x00,
            aSensorid = 0x02,
            aTemperature = 0x06,
            aSensorTemp = 0x08,
            aMaxTemp = 0x0A,
            aMinTemp = 0x0C,
            aAverageTemp = 0x0E,
            aFilteredTemp = 0x10,
            aPCBTemp = 0x12,
            aEmissivity = 0x14,
            aReflectedTemp = 0x16,
            aSystemStatus = 0x18,
            aAveragePeriod = 0x1A,
            aHoldPeriod = 0x1C,
            aT_Low = 0x1E,
            aT_High = 0x20,
            aAL1SP = 0x22,
            aAL1HYS = 0x24,
            aAL1STA0 = 0x26,
            aAL2STA0 = 0x28,
            aAL2SP = 0x2A,
            aAL2HYS = 0x2C
        };

        /// <summary>
        /// Byte offsets into _ReadData and _WriteData. A field's low byte sits at the offset and
        /// its high byte at offset + 1.
        /// </summary>
        public enum extemp_index_t
        {
            // Data Indexes
            iModbusAddr = 0x00,
            iSensorid = 0x02,
            iTemperature = 0x06,
            iSensorTemp = 0x08,            
            iMaxTemp = 0x0A,
            iMinTemp = 0x0C,
            iAverageTemp = 0x0E,
            iFilteredTemp = 0x10,
            iPCBTemp = 0x12,
            iEmissivity = 0x14,
            iReflectedTemp = 0x16,
            iSystemStatus = 0x18,
            iAveragePeriod = 0x1A,
            iHoldPeriod = 0x1C,
            iT_Low = 0x1E,
            iT_High = 0x20,
            iAL1SP = 0x22,
            iAL1HYS = 0x24,
            iAL1STA0 = 0x26,
            iAL2STA0 = 0x28,
            iAL2SP = 0x2A,
            iAL2HYS = 0x2C
        };

        /// <summary>
        /// Each address is 0x3E plus the matching offset in extemp_cal_index_t, for example aGain
        /// 0x42 = 0x3E + iGain 0x04.
        /// </summary>
        public enum extemp_cal_address_t
        {
            aDACA_Lo = 0x3E,
            aDACA_Hi = 0x40,
            aGain = 0x42,
            aOffset = 0x44,
            akA = 0x46,
            akO = 0x48,
            aThreshold = 0x4A,
            aV_ATS = 0x4C,
            aV_OTS = 0x4E,
            aL_A = 0x52,
            aL_O = 0x54,
            aMode = 0x5A
        };

        /// <summary>
        /// iV_OTS spans four bytes, 0x10 to 0x13. ProcessCal rebuilds the top byte of that span
        /// from the sign bit of the byte below it.
        /// </summary>
        public enum extemp_cal_index_t
        {
            iDACA_Lo = 0x00,
            iDACA_Hi = 0x02,
            iGain = 0x04,
            iOffset = 0x06,
            ikA = 0x08,
            ikO = 0x0a,
            iThreshold = 0x0C,
            iV_ATS = 0x0E,
            iV_OTS = 0x10,
            iL_A = 0x14,
            iL_O = 0x16,
            iMode = 0x1c,
        };

        /// <summary>
        /// Each address is 0x74 plus the matching offset in extemp_comp_index_t.
        /// </summary>
        public enum extemp_comp_address_t
        {
            aCOMP_GAIN = 0x74,
            aCOMP_OFFSET = 0x76,
            aV_COMP = 0x78
        };

        /// <summary>
        /// iV_COMP spans bytes 4 to 7 of the compensation buffers.
        /// </summary>
        public enum extemp_comp_index_t
        {
            iCOMP_GAIN = 0x00,
            iCOMP_OFFSET = 0x02,
            iV_COMP = 0x04
        };


        //--- Three consecutive groups of registers ---//
        public PelbemexExTemp(byte SlaveAddress, InterfaceRequestList RequestList) : base()
        {
            // Sets the identity this device reports to the base class.
            this.id = OEM_Info.OEM.ExTemp;

            // data_valid stays false until the first poll that completes with FailCount 0. Process
            // uses that first poll to seed the previous alarm states.
            this.data_valid = false;
            this.data = new extemp_t();
            this.caldata = new extemp_cal_t();
            this.compdata = new extemp_comp_t();

            // The slave address is kept for every write request and for RemoveSlave in the
            // finalizer.
            this._SlaveAddress = SlaveAddress;
            this._RequestList = RequestList;

            //--- Probe first ---//
            InterfaceRequest probe = new InterfaceRequest();
            // The probe is queued once, with repeat false and no onfinish callback, before the
            // three polls below.
            probe.command = (byte)Interface_Commands.MB_UC;
            probe.slave = SlaveAddress;
            probe.repeat = false;
            probe.attempt = 0;
            this._RequestList.InsertAtEnd(probe);



            // The buffers must exist before the requests are built, because each request stores
            // the array reference it is given at that moment.
            this._ReadData = new byte[PelbemexExTemp.extemp_memory_size];
            this._WriteData = new byte[PelbemexExTemp.extemp_memory_size];
            this._CalReadData = new byte[PelbemexExTemp.extemp_cal_memory_size];
            this._CalWriteData = new byte[PelbemexExTemp.extemp_cal_memory_size];
            this._CompReadData = new byte[PelbemexExTemp.extemp_comp_memory_size];
            this._CompWriteData = new byte[PelbemexExTemp.extemp_comp_memory_size];


            //--- READ Holding Registers from Address 0 to 22 ---//
            InterfaceRequest normal_task = new InterfaceRequest();
            // A read-only request: only the data1, index1, address1 and quantity1 side is filled
            // in.
            normal_task.command = (byte)Interface_Commands.MB_RD;
            normal_task.slave = SlaveAddress;
            normal_task.address1 = (int)extemp_address_t.aModbusAddr;
            normal_task.data1 = this._ReadData;
            normal_task.index1 = 0;
            // The register count comes from byte offsets: (0x2C - 0x00 + 2) / 2 = 23 registers,
            // which exactly fill the 46 bytes of _ReadData.
            normal_task.quantity1 = (ushort)((PelbemexExTemp.extemp_index_t.iAL2HYS - PelbemexExTemp.extemp_index_t.iModbusAddr + 2) / 2);
            normal_task.onfinish = this.Process; 
            // repeat true keeps this read in the list as the periodic poll, and Process runs after
            // each pass.
            normal_task.repeat = true;
            normal_task.attempt = 0;
            this._RequestList.InsertAtEnd(normal_task);


            //--- READ Holding Registers from Address 0x3E to 0x5A ---//
            InterfaceRequest cal_task = new InterfaceRequest();
            cal_task.command = (byte)Interface_Commands.MB_RD;
            cal_task.slave = SlaveAddress;
            cal_task.address1 = (int)extemp_cal_address_t.aDACA_Lo;
            cal_task.data1 = this._CalReadData;
            cal_task.index1 = 0;
            // (0x1C - 0x00 + 2) / 2 = 15 registers, filling the 30 bytes of _CalReadData from 0x3E
            // to 0x5A.
            cal_task.quantity1 = (ushort)((PelbemexExTemp.extemp_cal_index_t.iMode - PelbemexExTemp.extemp_cal_index_t.iDACA_Lo + 2) / 2);
            cal_task.onfinish = this.ProcessCal;
            cal_task.repeat = true;
            cal_task.attempt = 0;
            this._RequestList.InsertAtEnd(cal_task);


            //--- READ Holding Registers from Address 0x74 to 0x78 ---//
            InterfaceRequest comp_task = new InterfaceRequest();
            comp_task.command = (byte)Interface_Commands.MB_RD;
            comp_task.slave = SlaveAddress;
            comp_task.address1 = (int)extemp_comp_address_t.aCOMP_GAIN;
            comp_task.data1 = this._CompReadData;
            comp_task.index1 = 0;
            // This one adds 4 instead of 2 so the count covers the whole four-byte V_COMP field:
            // (0x04 - 0x00 + 4) / 2 = 4 registers, the 8 bytes of _CompReadData.
            comp_task.quantity1 = (ushort)((PelbemexExTemp.extemp_comp_index_t.iV_COMP - PelbemexExTemp.extemp_comp_index_t.iCOMP_GAIN + 4)/2);

            comp_task.onfinish = this.ProcessComp;
            comp_task.repeat = true;
            comp_task.attempt = 0;
            this._RequestList.InsertAtEnd(comp_task);
        }

        /// <summary>
        /// As a finalizer this runs only when the garbage collector reclaims the instance, so
        /// taking this slave's requests off the list is not tied to any call a user makes.
        /// </summary>
        ~PelbemexExTemp()
        {
            this._RequestList.RemoveSlave(this._SlaveAddress);
            this._ReadData = null;
            this._WriteData = null;
            this._CalReadData = null;
            this._CalWriteData = null;
            this._CompReadData = null;
            this._CompWriteData = null;
        }


        /// <summary>
        /// Returns the live poll buffer itself, not a copy. Its bytes change whenever a read
        /// completes, and anything a caller writes into it is what Process decodes next.
        /// </summary>
        public byte[] GetReadDataAddress()
        {
            return this._ReadData;
        }

        /// <summary>
        /// Emissivity is scaled by 10000 and reflected temperature by 10, both low byte first; e.g.
        /// 0.95 -&gt; 9500 = 0x251C -&gt; bytes 1C 25. Bit 0x80 of the status word switches
        /// reflected compensation, and every other status bit is copied from the last read or
        /// write.
        /// </summary>
        protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
        {
            // The ushort cast truncates toward zero, whereas the reflected temperature below is
            // rounded first.
            this._WriteData[(int)extemp_index_t.iEmissivity + 0] = (byte)((ushort)(Emissivity * 10000));
            this._WriteData[(int)extemp_index_t.iEmissivity + 1] = (byte)(((ushort)(Emissivity * 10000)) >> 8);

            // Negative temperatures pass through short into two's complement. For example, -12.3
            // rounds to -123, which is 0xFF85 and is sent as bytes 85 FF.
            this._WriteData[(int)extemp_index_t.iReflectedTemp + 0] = (byte)((ushort)(short)Math.Round(ReflectedTemp * 10));
            this._WriteData[(int)extemp_index_t.iReflectedTemp + 1] = (byte)(((ushort)(short)Math.Round(ReflectedTemp * 10)) >> 8);
            if (ReflectedTempEnable)
            {
                this._WriteData[(int)extemp_index_t.iSystemStatus + 0] = (byte)(this.data.SystemStatus | (int)status_flags_t.TB_EN_f);
                // Only the low status byte is changed; the high byte is passed through from
                // data.SystemStatus.
                this._WriteData[(int)extemp_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
            }
            else
            {
                this._WriteData[(int)extemp_index_t.iSystemStatus + 0] = (byte)(this.data.SystemStatus & ~(int)status_flags_t.TB_EN_f);
                this._WriteData[(int)extemp_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
            }

            // Later writes build on the staged status until the next poll reads it back.
            this.data.SystemStatus = (ushort)(this._WriteData[(int)extemp_index_t.iSystemStatus + 0] + (this._WriteData[(int)extemp_index_t.iSystemStatus + 1] << 8));

            // One request writes three registers from 0x14 (emissivity, reflected temperature and
            // status) and reads the 23-register main block back into _ReadData. It goes in with
            // InsertNext instead of the InsertAtEnd used for the polls. data itself is decoded
            // again only by the next poll's Process.
            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_RW;
            ir.data1 = this._ReadData;
            ir.index1 = 0;
            ir.address1 = (int)extemp_address_t.aModbusAddr;
            ir.quantity1 = 23;
            ir.data2 = this._WriteData;
            ir.index2 = (int)extemp_index_t.iEmissivity;
            ir.address2 = (int)extemp_address_t.aEmissivity;
            ir.quantity2 = 3;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        /// <summary>
        /// Both limits are signed tenths of a degree in adjacent registers 0x1E and 0x20, so the
        /// slot at iT_Low + 2 is T_High's. For example, 1000.0 becomes 10000 = 0x2710, sent as
        /// bytes 10 27. This uses the same combined read/write request as WriteCompensation, with
        /// two registers.
        /// </summary>
        protected void WriteTemperatureRange(float T_Low, float T_High)
        {
            this._WriteData[(int)extemp_index_t.iT_Low + 0] = (byte)((ushort)(short)Math.Round(T_Low * 10));
            this._WriteData[(int)extemp_index_t.iT_Low + 1] = (byte)(((ushort)(short)Math.Round(T_Low * 10)) >> 8); 
            this._WriteData[(int)extemp_index_t.iT_Low + 2] = (byte)((ushort)(short)Math.Round(T_High * 10));
            this._WriteData[(int)extemp_index_t.iT_Low + 3] = (byte)(((ushort)(short)Math.Round(T_High * 10)) >> 8);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_RW;
            ir.data1 = this._ReadData;
            ir.index1 = 0;
            ir.address1 = (int)extemp_address_t.aModbusAddr;
            ir.quantity1 = 23;
            ir.data2 = this._WriteData;
            ir.index2 = (int)extemp_index_t.iT_Low;
            ir.address2 = (int)extemp_address_t.aT_Low;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        /// <summary>
        /// Writes two raw 16-bit values, without scaling, to the registers at 0x3E and 0x40. The
        /// request sets no read buffer, so _CalReadData and caldata show the new values only after
        /// the next calibration poll.
        /// </summary>
        public void WriteDCC(UInt16 DACA_Lo, UInt16 DACA_Hi)
        {
            this._CalWriteData[(int)extemp_cal_index_t.iDACA_Lo + 0] = (byte)(DACA_Lo);
            this._CalWriteData[(int)extemp_cal_index_t.iDACA_Lo + 1] = (byte)((DACA_Lo) >> 8);
            this._CalWriteData[(int)extemp_cal_index_t.iDACA_Hi + 0] = (byte)(DACA_Hi);
            this._CalWriteData[(int)extemp_cal_index_t.iDACA_Hi + 1] = (byte)((DACA_Hi) >> 8);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_MW;
            ir.data2 = this._CalWriteData;
            ir.index2 = (int)extemp_cal_index_t.iDACA_Lo; 
            ir.address2 = (int)extemp_cal_address_t.aDACA_Lo;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        public void WriteSerialNo_FOV(byte sentype, byte fov, uint serialno)
        {
            // Packs the sensor id the way Process decodes it: serial number in bits 0 to 19, type
            // in bits 20 to 23, field of view in bits 24 to 31. Only a serial up to 0xFFFFF and a
            // type up to 15 stay in their bits, since wider values are ORed into the neighbouring
            // fields. For example, type 3, FOV 50 and serial 12345 give 0x32303039, sent as bytes
            // 39 30 30 32.
            UInt32 data = serialno;
            data |= ((UInt32)fov) << 24;
            data |= ((UInt32)sentype) << 20;

            this._WriteData[(int)extemp_index_t.iSensorid] = (byte)(data);
            this._WriteData[(int)extemp_index_t.iSensorid + 1] = (byte)(data >> 8);
            this._WriteData[(int)extemp_index_t.iSensorid + 2] = (byte)(data >> 16);
            this._WriteData[(int)extemp_index_t.iSensorid + 3] = (byte)(data >> 24);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_MW;
            ir.data2 = this._WriteData;
            // Writes two registers starting at 2, where the data block holds the sensor id, taken
            // from _WriteData bytes 2..5.
            ir.index2 = (int)extemp_index_t.iSensorid;
            ir.address2 = (int)extemp_address_t.aSensorid;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }
        public void WriteCalibration(float Gain, float Offset)
        {
            // Gain and Offset are scaled by 10000 and truncated. Offset goes through short, so
            // -0.5 gives -5000 = 0xEC78, sent as bytes 78 EC. ProcessCal reads both back as signed
            // values divided by 10000.
            this._CalWriteData[(int)extemp_cal_index_t.iGain + 0] = (byte)((ushort)(Gain * 10000));
            this._CalWriteData[(int)extemp_cal_index_t.iGain + 1] = (byte)(((ushort)(Gain * 10000)) >> 8);
            this._CalWriteData[(int)extemp_cal_index_t.iOffset + 0] = (byte)((ushort)(short)(Offset * 10000));
            this._CalWriteData[(int)extemp_cal_index_t.iOffset + 1] = (byte)(((ushort)(short)(Offset * 10000)) >> 8);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_MW;
            ir.data2 = this._CalWriteData;
            ir.index2 = (int)extemp_cal_index_t.iGain;
            ir.address2 = (int)extemp_cal_address_t.aGain;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        public void WriteMode(PelbemexModbusDevice.mode_t NewMode)
        {
            // The mode fills only the low byte of the single register at 0x5A and the high byte is
            // zeroed. ProcessCal also reads just the low byte into OutputMode.
            this._CalWriteData[(int)extemp_cal_index_t.iMode] = (byte)(NewMode);
            this._CalWriteData[(int)extemp_cal_index_t.iMode + 1] = 0;

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_WR;
            ir.data2 = this._CalWriteData;
            ir.index2 = (int)extemp_cal_index_t.iMode;
            ir.address2 = (int)extemp_cal_address_t.aMode;
            ir.quantity2 = 1;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        public void WriteVoltageCompensation(UInt16 CompGain, UInt16 CompOffset)
        {
            // Two raw 16-bit words go to 0x74 and 0x76. V_COMP at 0x78 is not touched.
            this._CompWriteData[(int)extemp_comp_index_t.iCOMP_GAIN + 0] = (byte)(CompGain);
            this._CompWriteData[(int)extemp_comp_index_t.iCOMP_GAIN + 1] = (byte)((CompGain) >> 8);
            this._CompWriteData[(int)extemp_comp_index_t.iCOMP_OFFSET + 0] = (byte)(CompOffset);
            this._CompWriteData[(int)extemp_comp_index_t.iCOMP_OFFSET + 1] = (byte)((CompOffset) >> 8);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_MW;
            ir.data2 = this._CompWriteData;
            ir.index2 = (int)extemp_comp_index_t.iCOMP_GAIN;
            ir.address2 = (int)extemp_comp_address_t.aCOMP_GAIN;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        public void WritekOkA(float kO, float kA)
        {
            // Both factors are thousandths and truncated; kO is signed and kA unsigned. The
            // parameters come kO first, but the registers run kA (0x46) then kO (0x48), so the
            // write starts at ikA and covers both. For example, kA 1.25 becomes 1250, sent as
            // bytes E2 04.
            this._CalWriteData[(int)extemp_cal_index_t.ikO + 0] = (byte)((ushort)(short)(kO * 1000.0F));
            this._CalWriteData[(int)extemp_cal_index_t.ikO + 1] = (byte)(((ushort)(short)(kO * 1000.0F)) >> 8);
            this._CalWriteData[(int)extemp_cal_index_t.ikA + 0] = (byte)((ushort)(kA * 1000.0F));
            this._CalWriteData[(int)extemp_cal_index_t.ikA + 1] = (byte)(((ushort)(kA * 1000.0F)) >> 8);

            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_MW;
            ir.data2 = this._CalWriteData;
            ir.index2 = (int)extemp_cal_index_t.ikA;
            ir.address2 = (int)extemp_cal_address_t.akA;
            ir.quantity2 = 2;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }

        /// <summary>
        /// Encodes the hold mode in two status bits that Process decodes back. HOLDP_f set means
        /// holding, and PK_VL_f then selects peak when set or valley when clear. HoldOff clears
        /// HOLDP_f and sets PK_VL_f. Any other value falls to the default branch and is treated as
        /// HoldOff. Only the low status byte changes.
        /// </summary>
        protected void WriteProcessing(float AveragePeriod, float HoldPeriod, ProcessingType HoldMode)
        {
            // hold mode
            switch (HoldMode)
            {
                case ProcessingType.HoldPeak:
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 0] = (byte)(this.data.SystemStatus | (int)status_flags_t.PK_VL_f | (int)status_flags_t.HOLDP_f);
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;

                case ProcessingType.HoldValley:
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 0] = (byte)((this.data.SystemStatus & ~(int)status_flags_t.PK_VL_f) | (int)status_flags_t.HOLDP_f);
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;

                case ProcessingType.HoldOff:
                default:
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 0] = (byte)((this.data.SystemStatus & ~(int)status_flags_t.HOLDP_f) | (int)status_flags_t.PK_VL_f);
                    this._WriteData[(int)extemp_index_t.iSystemStatus + 1] = (byte)(this.data.SystemStatus >> 8);
                    break;
            }

            // Later writes build on the staged status until the next poll reads it back.
            this.data.SystemStatus = (ushort)(this._WriteData[(int)extemp_index_t.iSystemStatus + 0] + (this._WriteData[(int)extemp_index_t.iSystemStatus + 1] << 8));

            // average period
            if (AveragePeriod == 0)
            {
                // A zero period is sent as the raw minimum 1, which Process reads back as 0.25.
                // Other periods are sent in quarters and truncated, for example 2.5 becomes 10.
                this._WriteData[(int)extemp_index_t.iAveragePeriod + 0] = 1;
                this._WriteData[(int)extemp_index_t.iAveragePeriod + 1] = 0;
            }
            else
            {
                this._WriteData[(int)extemp_index_t.iAveragePeriod + 0] = (byte)((ushort)(AveragePeriod * 4));
                this._WriteData[(int)extemp_index_t.iAveragePeriod + 1] = (byte)(((ushort)(AveragePeriod * 4)) >> 8);
            }

            // hold period
            if (HoldPeriod == 0)
            {
                // Same rule for the hold period: zero becomes raw 1, otherwise the value is
                // multiplied by 4.
                this._WriteData[(int)extemp_index_t.iHoldPeriod + 0] = 1;
                this._WriteData[(int)extemp_index_t.iHoldPeriod + 1] = 0;
            }
            else
            {
                this._WriteData[(int)extemp_index_t.iHoldPeriod + 0] = (byte)((ushort)(HoldPeriod * 4));
                this._WriteData[(int)extemp_index_t.iHoldPeriod + 1] = (byte)(((ushort)(HoldPeriod * 4)) >> 8);
            }

            // Writes three registers from 0x18 (status, average period and hold period) and reads
            // the 23-register block back, with the same shape as WriteCompensation.
            InterfaceRequest ir = new InterfaceRequest();
            ir.slave = this._SlaveAddress;
            ir.command = (byte)Interface_Commands.MB_RW;
            ir.data1 = this._ReadData;
            ir.index1 = 0;
            ir.address1 = (int)extemp_address_t.aModbusAddr;
            ir.quantity1 = 23;
            ir.data2 = this._WriteData;
            ir.index2 = (int)extemp_index_t.iSystemStatus;
            ir.address2 = (int)extemp_address_t.aSystemStatus;
            ir.quantity2 = 3;
            ir.repeat = false;
            ir.attempt = 0;
            ir.onfinish = this.ProcessWrite;
            this._RequestList.InsertNext(ir);
        }


        /// <summary>
        /// Always throws ArgumentException and queues nothing, so the WriteModbusAddress command
        /// reaches its caller as that exception.
        /// </summary>
        protected void WriteModbusAddress(byte ModbusAddress)
        {
            throw new ArgumentException();
        }

        #region "Alarms" 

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
        #endregion //Alarms


        /// <summary>
        /// Matches Name with an exact, case-sensitive comparison, in the order listed, and returns
        /// the value boxed. A nullable field with no value comes back as null, both before the
        /// first good read and after comms loss. Unknown names throw ArgumentException.
        /// </summary>
        public override object Get(string Name)
        {
            if (Name.Equals("ModbusAddr")) { return this.data.ModbusAddr; }
            else if (Name.Equals("SenType")) { return this.data.SenType; }
            else if (Name.Equals("SenFOV")) { return this.data.SenFOV; }
            else if (Name.Equals("SerialNo")) { return this.data.SerialNo; }
            else if (Name.Equals("Temperature")) { return this.data.Temperature; }
            else if (Name.Equals("SensorTemp")) { return this.data.SensorTemp; }
            else if (Name.Equals("MaxTemp")) { return this.data.MaxTemp; }
            else if (Name.Equals("MinTemp")) { return this.data.MinTemp; }
            else if (Name.Equals("AverageTemp")) { return this.data.AverageTemp; }
            else if (Name.Equals("FilteredTemp")) { return this.data.FilteredTemp; }
            else if (Name.Equals("PCBTemp")) { return this.data.PCBTemp; }
            else if (Name.Equals("ReflectedTemp")) { return this.data.ReflectedTemp; }
            else if (Name.Equals("T_Low")) { return this.data.T_Low; }
            else if (Name.Equals("T_High")) { return this.data.T_High; }
            else if (Name.Equals("SystemStatus")) { return this.data.SystemStatus; }
            else if (Name.Equals("AveragePeriod")) { return this.data.AveragePeriod; }
            else if (Name.Equals("HoldPeriod")) { return this.data.HoldPeriod; }
            else if (Name.Equals("Emissivity")) { return this.data.Emissivity; }
            else if (Name.Equals("AL1SP")) { return this.data.AL1SP; }
            else if (Name.Equals("AL1HYS")) { return this.data.AL1HYS; }
            else if (Name.Equals("AL2SP")) { return this.data.AL2SP; }
            else if (Name.Equals("AL2HYS")) { return this.data.AL2HYS; }
            else if (Name.Equals("AL1STA0")) { return this.data.AL1STA0; }
            else if (Name.Equals("AL2STA0")) { return this.data.AL2STA0; }
            else if (Name.Equals("AL1STA1")) { return this.data.AL1STA1; }
            else if (Name.Equals("AL2STA1")) { return this.data.AL2STA1; }
            
            else if (Name.Equals("DACA_Lo")) { return this.caldata.DACA_Lo; }
            else if (Name.Equals("DACA_Hi")) { return this.caldata.DACA_Hi; }
            else if (Name.Equals("Gain")) { return this.caldata.Gain; }
            else if (Name.Equals("Offset")) { return this.caldata.Offset; }
            else if (Name.Equals("kA")) { return this.caldata.kA; }
            else if (Name.Equals("kO")) { return this.caldata.kO; }
            else if (Name.Equals("Threshold")) { return this.caldata.Threshold; }
            else if (Name.Equals("V_ATS")) { return this.caldata.V_ATS; }
            else if (Name.Equals("V_OTS")) { return this.caldata.V_OTS; }
            else if (Name.Equals("L_A")) { return this.caldata.L_A; }
            else if (Name.Equals("L_O")) { return this.caldata.L_O; }
            else if (Name.Equals("OutputMode")) { return this.caldata.OutputMode; }

            else if (Name.Equals("COMP_GAIN")) { return this.compdata.COMP_GAIN; }
            else if (Name.Equals("COMP_OFFSET")) { return this.compdata.COMP_OFFSET; }
            else if (Name.Equals("V_OTS2")) { return this.compdata.V_OTS2; }

            //--- Public Settings ---//
            else if (Name.Equals("RangeMin")) { return PelbemexExTemp.RangeMin; }
            else if (Name.Equals("RangeMax")) { return PelbemexExTemp.RangeMax; }
            
            else if (Name.Equals("ReflectedOnOff")) { return this.data.ReflectedOnOff; }
            else if (Name.Equals("HoldMode")) { return this.data.HoldMode; }
            else
            {
                throw new ArgumentException("Parameter does not exist", "Name");
            }
        }

        /// <summary>
        /// Dispatches on the exact command name and unboxes args with direct casts. Each argument
        /// must already be the listed type: a boxed double or int passed for a float throws
        /// InvalidCastException, and a short args array throws IndexOutOfRangeException. Write
        /// commands return null, the three alarm queries return their bool, and unknown names throw
        /// ArgumentException.
        /// </summary>
        public override object Command(string command, params object[] args)
        {
            if (String.Equals(command, "WriteCompensation"))
            {
                this.WriteCompensation((float)args[0], (float)args[1], (bool)args[2]);
                return null;
            }
            else if (String.Equals(command, "WriteSerialNo_FOV"))
            {
                this.WriteSerialNo_FOV((byte)args[0], (byte)args[1], (UInt32)args[2]);
                return null;
            }
            else if (String.Equals(command, "WriteTemperatureRange"))
            {
                this.WriteTemperatureRange((float)args[0], (float)args[1]);
                return null;
            }
            else if (String.Equals(command, "WriteDCC"))
            {
                this.WriteDCC((UInt16)args[0], (UInt16)args[1]);
                return null;
            }
            else if (String.Equals(command, "WriteCalibration"))
            {
                this.WriteCalibration((float)args[0], (float)args[1]);
                return null;
            }
            else if (String.Equals(command, "WriteMode"))
            {
                this.WriteMode((PelbemexModbusDevice.mode_t)args[0]);
                return null;
            }
            else if (String.Equals(command, "WriteProcessing"))
            {
                this.WriteProcessing((float)args[0], (float)args[1], (ProcessingType)args[2]);
                return null;
            }
            else if (String.Equals(command, "WriteModbusAddress"))
            {
                // WriteModbusAddress throws, so this branch never reaches its return.
                this.WriteModbusAddress((byte)args[0]);
                return null;
            }
            else if (String.Equals(command, "WritekOkA"))
            {
                this.WritekOkA((float)args[0], (float)args[1]);
                return null;
            }
            else if(String.Equals(command, "WriteAlarmSettings")) 
            {
                this.WriteAlarmSettings((Alarm.AlNum)args[0], (Alarm.AlType)args[1], (Alarm.AlResetType)args[2], 
                    (AlTemperature)args[3], (float)args[4], (float)args[5]);
                return null;
            }
            else if (String.Equals(command, "AcknowledgeAlarms"))
            {
                this.AcknowledgeAlarms();
                return null;
            }
            else if (String.Equals(command, "ResetAlarms"))
            {
                this.ResetAlarms();
                return null;
            }
            else if(String.Equals(command, "VisibleAlarms"))
            {
                // The command name is plural, VisibleAlarms, while the method it calls is
                // VisibleAlarm; the same pattern applies to RelayAlarms.
                return this.VisibleAlarm((Alarm.AlNum)args[0]);
            }
            else if (String.Equals(command, "RelayAlarms"))
            {
                return this.RelayAlarm((Alarm.AlNum)args[0]);
            }
            else if (String.Equals(command, "CheckAlarms"))
            {
                return this.CheckAlarms();
            }

            else
            {
                // command is passed as the parameter name, so the exception identifies the
                // rejected command.
                throw new ArgumentException("Invalid command", command);
            }
        }

        /// <summary>
        /// Completion callback for the one-shot writes. It returns Retreat once FailCount reaches 5
        /// and Succes otherwise, and it decodes nothing.
        /// </summary>
        protected UInt32 ProcessWrite(UInt32 arg)
        {
            if (this._RequestList.FailCount() >= 5)
            {
                return (UInt32)InterfaceRequest.FunctionReturnValues.Retreat;
            }
            else
            {
                return (UInt32)InterfaceRequest.FunctionReturnValues.Succes;
            }
        }

        /// <summary>
        /// Runs after each main-block poll. FailCount 0 decodes the whole buffer and 10 or more
        /// blanks the readings. Counts from 1 to 9 change nothing, so the last good values stay
        /// visible through short outages.
        /// </summary>
        protected override UInt32 Process(UInt32 arg)
        {
            // AL1STA0 and AL2STA0 are copied into AL1STA1 and AL2STA1 before the new status words
            // are decoded below, so each pair holds the previous and the current poll.
            if (this._RequestList.FailCount() == 0)
            {
                //--- Successful READ ---//  
                this.data.AL1STA1 = this.data.AL1STA0;
                this.data.AL2STA1 = this.data.AL2STA0;

                //--- Process received data ---//
                this.data.ModbusAddr = (byte)(this._ReadData[(int)extemp_index_t.iModbusAddr]);
                // The id bytes unpack as WriteSerialNo_FOV packs them. Type is the top nibble of
                // the third byte, serial is the low 20 bits, and FOV is the top byte.
                this.data.SenType = (byte)(_ReadData[(int)extemp_index_t.iSensorid + 2] >> 4);
                this.data.SerialNo = (UInt32)(((_ReadData[(int)extemp_index_t.iSensorid + 2] & 0x0F) << 16) + (_ReadData[(int)extemp_index_t.iSensorid + 1] << 8) + _ReadData[(int)extemp_index_t.iSensorid]);
                this.data.SenFOV = (byte)(_ReadData[(int)extemp_index_t.iSensorid + 3]);
                // Temperatures are signed tenths, low byte first, and the short cast restores the
                // sign. Bytes 9C FF give 0xFF9C = -100, which is -10.0; bytes 2C 01 give 300,
                // which is 30.0.
                this.data.Temperature = (float)((short)((_ReadData[(int)extemp_index_t.iTemperature + 1] << 8) + _ReadData[(int)extemp_index_t.iTemperature])) / 10;
                this.data.SensorTemp = (float)((short)((_ReadData[(int)extemp_index_t.iSensorTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iSensorTemp])) / 10;
                this.data.MaxTemp = (float)((short)((_ReadData[(int)extemp_index_t.iMaxTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iMaxTemp])) / 10;
                this.data.MinTemp = (float)((short)((_ReadData[(int)extemp_index_t.iMinTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iMinTemp])) / 10;
                this.data.AverageTemp = (float)((short)((_ReadData[(int)extemp_index_t.iAverageTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iAverageTemp])) / 10;
                this.data.FilteredTemp = (float)((short)((_ReadData[(int)extemp_index_t.iFilteredTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iFilteredTemp])) / 10;
                this.data.PCBTemp = (float)((short)((_ReadData[(int)extemp_index_t.iPCBTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iPCBTemp])) / 10;
                this.data.ReflectedTemp = (float)((short)((_ReadData[(int)extemp_index_t.iReflectedTemp + 1] << 8) + _ReadData[(int)extemp_index_t.iReflectedTemp])) / 10;
                this.data.T_Low = (float)((short)((_ReadData[(int)extemp_index_t.iT_Low + 1] << 8) + _ReadData[(int)extemp_index_t.iT_Low])) / 10;
                this.data.T_High = (float)((short)((_ReadData[(int)extemp_index_t.iT_High + 1] << 8) + _ReadData[(int)extemp_index_t.iT_High])) / 10;
                this.data.AL1SP = (float)((short)((_ReadData[(int)extemp_index_t.iAL1SP + 1] << 8) + _ReadData[(int)extemp_index_t.iAL1SP])) / 10;
                this.data.AL1HYS = (float)((short)((_ReadData[(int)extemp_index_t.iAL1HYS + 1] << 8) + _ReadData[(int)extemp_index_t.iAL1HYS])) / 10;
                this.data.AL2SP = (float)((short)((_ReadData[(int)extemp_index_t.iAL2SP + 1] << 8) + _ReadData[(int)extemp_index_t.iAL2SP])) / 10;
                this.data.AL2HYS = (float)((short)((_ReadData[(int)extemp_index_t.iAL2HYS + 1] << 8) + _ReadData[(int)extemp_index_t.iAL2HYS])) / 10;
                this.data.SystemStatus = (ushort)((_ReadData[(int)extemp_index_t.iSystemStatus + 1] << 8) + _ReadData[(int)extemp_index_t.iSystemStatus]);
                // Periods are unsigned quarters, so raw 10 reads as 2.5.
                this.data.AveragePeriod = (float)((ushort)((_ReadData[(int)extemp_index_t.iAveragePeriod + 1] << 8) + _ReadData[(int)extemp_index_t.iAveragePeriod])) / 4;

                // hold mode
                if ((this.data.SystemStatus & (int)status_flags_t.HOLDP_f) == 0) this.data.HoldMode = ProcessingType.HoldOff;
                else
                {
                    if ((this.data.SystemStatus & (int)status_flags_t.PK_VL_f) != 0) this.data.HoldMode = ProcessingType.HoldPeak;
                    else this.data.HoldMode = ProcessingType.HoldValley;
                }

                //reflected on / off
                if ((this.data.SystemStatus & (int)status_flags_t.TB_EN_f) != 0) this.data.ReflectedOnOff = 1;
                else this.data.ReflectedOnOff = 0;

                this.data.HoldPeriod = (float)((ushort)((_ReadData[(int)extemp_index_t.iHoldPeriod + 1] << 8) + _ReadData[(int)extemp_index_t.iHoldPeriod])) / 4;
                // Emissivity is read as signed ten-thousandths, so raw 9500 gives 0.95.
                this.data.Emissivity = (float)((short)((_ReadData[(int)extemp_index_t.iEmissivity + 1] << 8) + _ReadData[(int)extemp_index_t.iEmissivity])) / 10000;
                this.data.AL1STA0 = (ushort)((_ReadData[(int)extemp_index_t.iAL1STA0 + 1] << 8) + _ReadData[(int)extemp_index_t.iAL1STA0]);
                this.data.AL2STA0 = (ushort)((_ReadData[(int)extemp_index_t.iAL2STA0 + 1] << 8) + _ReadData[(int)extemp_index_t.iAL2STA0]);

                // On the first good read there is no earlier status, so the previous copies are
                // set equal to the current ones and no change appears.
                if(!this.data_valid)
                {
                    this.data.AL1STA1 = this.data.AL1STA0;
                    this.data.AL2STA1 = this.data.AL2STA0;
                }

                this.data_valid = true;
            }
            else if (this._RequestList.FailCount() >= 10)
            {
                //--- Null data to indicate no comms ---//
                this.data.ModbusAddr = (byte)(this._ReadData[(int)extemp_index_t.iModbusAddr]);
                // Identity fields are still decoded, from whatever bytes the buffer last received.
                this.data.SenType = (byte)(_ReadData[(int)extemp_index_t.iSensorid + 2] >> 4);
                this.data.SerialNo = (UInt32)(((_ReadData[(int)extemp_index_t.iSensorid + 2] & 0x0F) << 16) + (_ReadData[(int)extemp_index_t.iSensorid + 1] << 8) + _ReadData[(int)extemp_index_t.iSensorid]);
                this.data.SenFOV = (byte)(_ReadData[(int)extemp_index_t.iSensorid + 3]);
                // Readings become null, but the periods, emissivity and status words are set to 0
                // instead of null, and the hold mode falls back to HoldOff.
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
                this.data.Emissivity = 0;
                this.data.AL1STA0 = 0;
                this.data.AL2STA0 = 0;

                // If no good read has happened since comms were lost, the previous alarm states
                // drop to 0 as well. On the first failing pass after a good read they keep their
                // last values.
                if(!this.data_valid)
                {
                    this.data.AL1STA1 = this.data.AL1STA0;
                    this.data.AL2STA1 = this.data.AL2STA0;
                }

                // Clearing data_valid makes the next good read reseed the previous alarm states.
                this.data_valid = false;
            }

            return (uint)InterfaceRequest.FunctionReturnValues.Succes;
        }




        /// <summary>
        /// Uses the same FailCount rules as Process, for the calibration block. Gain and Offset are
        /// signed ten-thousandths, kA and kO signed thousandths, L_A and L_O signed hundredths, and
        /// V_ATS signed ten-thousandths. Threshold and the two DAC values are raw unsigned words.
        /// </summary>
        public UInt32 ProcessCal(UInt32 arg)
        {
            if (this._RequestList.FailCount() == 0)
            {
                //--- Process received data ---//
                caldata.Gain = (float)((short)((_CalReadData[(int)extemp_cal_index_t.iGain + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iGain])) / 10000;
                caldata.Offset = (float)((short)((_CalReadData[(int)extemp_cal_index_t.iOffset + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iOffset])) / 10000;
                caldata.kA = (float)((short)((_CalReadData[(int)extemp_cal_index_t.ikA + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.ikA])) / 1000.0F;
                caldata.kO = (float)((short)((_CalReadData[(int)extemp_cal_index_t.ikO + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.ikO])) / 1000.0F;
                caldata.Threshold = (ushort)((_CalReadData[(int)extemp_cal_index_t.iThreshold + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iThreshold]);

                caldata.L_A = (float)((short)((_CalReadData[(int)extemp_cal_index_t.iL_A + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iL_A])) / 100;
                caldata.L_O = (float)((short)((_CalReadData[(int)extemp_cal_index_t.iL_O + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iL_O])) / 100;

                caldata.V_ATS = (float)((short)((_CalReadData[(int)extemp_cal_index_t.iV_ATS + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iV_ATS])) * 0.0001F;

                // V_OTS is a signed 24-bit value in bytes 0x10 to 0x12. The sign bit of byte 0x12
                // is spread into byte 0x13 of the buffer itself, so the combined int carries the
                // sign. For example, bytes 10 27 00 give 10000, which is 100.0; FF FF FF give -1,
                // which is -0.01.
                if ((_CalReadData[(int)extemp_cal_index_t.iV_OTS + 2] & 0x80) != 0) _CalReadData[(int)extemp_cal_index_t.iV_OTS + 3] = 0xff;
                else _CalReadData[(int)extemp_cal_index_t.iV_OTS + 3] = 0;
                caldata.V_OTS = ((_CalReadData[(int)extemp_cal_index_t.iV_OTS + 3] << 24) + (_CalReadData[(int)extemp_cal_index_t.iV_OTS + 2] << 16) + (_CalReadData[(int)extemp_cal_index_t.iV_OTS + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iV_OTS]) * 0.01F;
                this.caldata.DACA_Lo = (ushort)((_CalReadData[(int)extemp_cal_index_t.iDACA_Lo + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iDACA_Lo]);
                this.caldata.DACA_Hi = (ushort)((_CalReadData[(int)extemp_cal_index_t.iDACA_Hi + 1] << 8) + _CalReadData[(int)extemp_cal_index_t.iDACA_Hi]);             
                this.caldata.OutputMode = (mode_t)(_CalReadData[(int)extemp_cal_index_t.iMode]);
            }
            else if (this._RequestList.FailCount() >= 10)
            {
                //--- Null data to indicate no comms ---//
                caldata.Gain = null;
                caldata.Offset = null;

                caldata.kA = null;
                caldata.kO = null;
                caldata.L_O = null;
                caldata.L_A = null;
                caldata.V_ATS = null;
                caldata.V_OTS = null;
                // Threshold is not reset here and keeps its last decoded value, while the DAC
                // words and OutputMode drop to 0.
                caldata.DACA_Lo = 0;
                caldata.DACA_Hi = 0;
                caldata.OutputMode = 0;
            }

            return (uint)InterfaceRequest.FunctionReturnValues.Succes;
        }

        /// <summary>
        /// Uses the same FailCount rules for the compensation block. The two words are raw unsigned
        /// values, and V_COMP is rebuilt as signed 24-bit hundredths in the same way as V_OTS in
        /// ProcessCal, then stored as V_OTS2.
        /// </summary>
        public UInt32 ProcessComp(UInt32 arg)
        {
            if (this._RequestList.FailCount() == 0)
            {
                //--- Process received data ---//
                this.compdata.COMP_GAIN = (ushort)((_CompReadData[(int)extemp_comp_index_t.iCOMP_GAIN + 1] << 8) + _CompReadData[(int)extemp_comp_index_t.iCOMP_GAIN]);
                this.compdata.COMP_OFFSET = (ushort)((_CompReadData[(int)extemp_comp_index_t.iCOMP_OFFSET + 1] << 8) + _CompReadData[(int)extemp_comp_index_t.iCOMP_OFFSET]);

                if ((_CompReadData[(int)extemp_comp_index_t.iV_COMP + 2] & 0x80) != 0) _CompReadData[(int)extemp_comp_index_t.iV_COMP + 3] = 0xff;
                else _CompReadData[(int)extemp_comp_index_t.iV_COMP + 3] = 0;
                compdata.V_OTS2 = ((_CompReadData[(int)extemp_comp_index_t.iV_COMP + 3] << 24) + (_CompReadData[(int)extemp_comp_index_t.iV_COMP + 2] << 16) + (_CompReadData[(int)extemp_comp_index_t.iV_COMP + 1] << 8) + _CompReadData[(int)extemp_comp_index_t.iV_COMP]) * 0.01F;
            }
            else if (this._RequestList.FailCount() >= 10)
            {
                //--- Null data to indicate no comms ---//
                this.compdata.COMP_GAIN = 0;
                this.compdata.COMP_OFFSET = 0;
                // On comms loss the gain and offset words drop to 0, while V_OTS2 becomes null.
                this.compdata.V_OTS2 = null;
            }

            return (uint)InterfaceRequest.FunctionReturnValues.Succes;
        }

    }
}

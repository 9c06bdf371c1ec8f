/*
 * Drives one sensor board over Modbus by queuing requests on a shared InterfaceRequestList and
 * decoding replies from byte buffers that those requests fill. The constructor queues a one-off
 * unlock write and two repeating reads: 18 registers from address 0 into _ReadData, which Process
 * decodes into data, and 10 registers from address 144 into _CalReadData, which ProcessCal decodes
 * into caldata. Each setter packs its values into _WriteData or _CalWriteData and queues a single
 * non-repeating request that points at that buffer. Callers reach the device through the
 * string-keyed Get and Command entry points inherited from GenericModbusDevice.
 */
using System;

namespace RalsaRo
{
	internal class PelbemexPyroMiniBus : PelbemexModbusDevice
	{
		/// <summary>
		/// A fixed span returned by Get("RangeMin") and Get("RangeMax"); no request reads or writes
		/// it.
		/// </summary>
		private const float RangeMin = -20.0f;
		private const float RangeMax = 1000.0f;

		// Registers MiniBus card
		public enum pyrominibus_address_t
		{
			/// <summary>
			/// Register addresses of block 1, which runs from 0 to 17 (18 registers); SerialNo
			/// spans registers 2 and 3, which is why aModbusAddr is 4.
			/// </summary>
			aSenType		= 0,
			aSenFOV			= 1,
			aSerialNo		= 2,
			aModbusAddr		= 4,
			aReflectedOnOff	= 5,
			aReflectedTemp	= 6,
			aEmissivity		= 7,
			aHoldMode		= 8,
			aHoldPeriod		= 9,
			aAveragePeriod	= 10,
			aAverageTemp	= 11,
			aMinTemp		= 12,
			aMaxTemp		= 13,
			aFilteredTemp	= 14,
			aUnfilteredTemp = 15,
			aSensorTemp		= 16,
			aError			= 17
		};

		// Indexes - data
		public enum pyrominibus_index_t
		{
			/// <summary>
			/// Byte offsets into the block 1 buffers, always twice the register address because
			/// each register takes two bytes, low byte first; aEmissivity 7 maps to 14.
			/// </summary>
			iSenType		=  0,
			iSenFOV			=  2,
			iSerialNo		=  4,
			iModbusAddr		=  8,
			iReflectedOnOff	=  10,
			iReflectedTemp	=  12,
			iEmissivity		=  14,
			iHoldMode		=  16,
			iHoldPeriod		=  18,
			iAveragePeriod	=  20,
			iAverageTemp	=  22,
			iMinTemp		=  24,
			iMaxTemp		=  26,
			iFilteredTemp	=  28,
			iUnfilteredTemp =  30,
			iSensorTemp		=  32,
			iError			=  34
		};

		// Addresses - ADC
		public enum pyrominibus_cal_address_t
		{
			/// <summary>
			/// Each calibration value is a 4-byte float spread over two registers, so the addresses
			/// step by 2 from 144.
			/// </summary>
			aV_OTS1			= 144,
			aV_OTS2			= 146,
			akO				= 148,
			aGain			= 150,
			aOffset			= 152
		};

		// Indexes - ADC
		public enum pyrominibus_cal_index_t
		{
			/// <summary>
			/// Byte offsets into the calibration buffers, equal to (address - 144) * 2; aGain 150
			/// gives 12.
			/// </summary>
			iV_OTS1			= 0,
			iV_OTS2			= 4,
			ikO				= 8,
			iGain			= 12,
			iOffset			= 16
		};

		// Addresses - unlock
		public enum pyrominibus_unlock_address_t
		{
			aMode			= 128
		};

		// Indexes - unlock
		public enum pyrominibus_unlock_index_t
		{
			iMode			= 0
		};

		/// <summary>
		/// These sizes match the request spans: 18 registers * 2 = 36 bytes, 10 * 2 = 20 bytes, and
		/// 1 * 2 = 2 bytes.
		/// </summary>
		private const int pyrominibus_memory_size = 36;
		private const int pyrominibus_cal_memory_size = 20;
		private const int pyrominibus_unlock_memory_size = 2;
		/// <summary>
		/// Filled by the repeating block 1 read and decoded in Process; every multi-register write
		/// below also names it as its first target.
		/// </summary>
		protected byte[] _ReadData;
		/// <summary>
		/// Uses the same layout as _ReadData; each setter fills only its own slice, so other slices
		/// keep whatever was last staged there.
		/// </summary>
		protected byte[] _WriteData;
		protected byte[] _CalReadData;
		protected byte[] _CalWriteData;
		protected byte[] _UnlockReadData;
		protected byte[] _UnlockWriteData;

		/// <summary>
		/// Shared with the rest of the port; every request this object queues is tagged with
		/// _SlaveAddress.
		/// </summary>
		protected InterfaceRequestList _RequestList;

		/// <summary>
		/// Decoded copies, refreshed only when Process or ProcessCal runs, so they hold the last
		/// decoded cycle rather than live values.
		/// </summary>
		public pyrominibus_t data;
		public pyrominibus_cal_t caldata;
		public pyrominibus_unlock_t unlockdata;

	//
	// Constructors / Destructors
	//

		public PelbemexPyroMiniBus(byte SlaveAddress, InterfaceRequestList RequestList)
		{
			// Sets the key that the inherited IsType compares against.
			id = OEM_Info.OEM.PyroMiniBus;

			data_valid = false;

			data = new pyrominibus_t();
			caldata = new pyrominibus_cal_t();
			unlockdata = new pyrominibus_unlock_t();

			_SlaveAddress = SlaveAddress;
			_RequestList = RequestList;

			_ReadData = new byte[pyrominibus_memory_size];
			_WriteData = new byte[pyrominibus_memory_size];
			_CalReadData = new byte[pyrominibus_cal_memory_size];
			_CalWriteData = new byte[pyrominibus_cal_memory_size];
			_UnlockReadData = new byte[pyrominibus_unlock_memory_size];
			// Two bytes make one register, which is the whole unlock write.
			_UnlockWriteData = new byte[pyrominibus_unlock_memory_size] { 0xCA, 0xCA };

			InterfaceRequest req = new InterfaceRequest();

			// Unlock First request

			req.command = (byte)Interface_Commands.MB_MW;	// Write multiple registers
			req.slave = SlaveAddress;
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.data1 = _ReadData;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			// 17 - 0 + 1 = 18 registers, the whole of block 1.
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);

			// The second part of the request writes one register at address 128 from
			// _UnlockWriteData.
			req.address2 = (ushort)pyrominibus_unlock_address_t.aMode;
			req.data2 = _UnlockWriteData;
			req.index2 = (int)pyrominibus_unlock_index_t.iMode;
			req.quantity2 = 1;

			req.onfinish = new InterfaceRequestFunction(Process);
			req.repeat = false;
			req.attempt = 0;
			// Queued with InsertNext and repeat false, unlike the two periodic reads below, which
			// use InsertAtEnd with repeat true.
			_RequestList.InsertNext(req);

			// Standard fast updates every x ms / Process by defined Process
			// Read and write only Block 1 (Address 0 until 17 in PyroMiniBus)
			req = new InterfaceRequest();
			req.command = (byte)Interface_Commands.MB_RD;	// Read holding registers
			req.slave = SlaveAddress;
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.data1 = _ReadData;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);
			req.onfinish = new InterfaceRequestFunction(Process);
			req.repeat = true;
			req.attempt = 0;
			_RequestList.InsertAtEnd(req);

			// Standard fast updates every x ms / Process by definedProcessCal
			// Read and write only BLock 2 - Standard update  (Address 144 ) until last Address 152
			req = new InterfaceRequest();
			req.command = (byte)Interface_Commands.MB_RD;	// Read holding registers
			req.slave = SlaveAddress;
			req.address1 = (ushort)pyrominibus_cal_address_t.aV_OTS1;
			req.data1 = _CalReadData;
			req.index1 = (int)pyrominibus_cal_index_t.iV_OTS1;
			// 152 - 144 + 2 = 10 registers, so the read reaches the second register of the last
			// float at 153; 10 registers fill the 20-byte _CalReadData exactly.
			req.quantity1 = (int)(pyrominibus_cal_address_t.aOffset - pyrominibus_cal_address_t.aV_OTS1 + 2);
			req.onfinish = new InterfaceRequestFunction(ProcessCal);
			req.repeat = true;
			req.attempt = 0;
			_RequestList.InsertAtEnd(req);

			// The result is ignored.
			_CopyAlarms();
		}

		~PelbemexPyroMiniBus()
		{
			// Runs on the garbage collector's finalizer thread at no predictable time, and passes
			// _SlaveAddress to the shared list's RemoveSlave.
			_RequestList.RemoveSlave(_SlaveAddress);
			_ReadData = null;
			_WriteData = null;
			_CalReadData = null;
			_CalWriteData = null;
			_UnlockReadData = null;
			_UnlockWriteData = null;
		}

	//
	// General methods
	//
		public byte[] GetReadDataAddress()
		{
			// Returns the live buffer itself, not a copy, so writing into it changes what Process
			// decodes next.
			return _ReadData;
		}

	// 
	// Setpoints Methods - Block 1 
	//

		/// <summary>
		/// Set Emissivity and Reflected Temperature
		/// </summary>
		protected void WriteCompensation(float Emissivity, float ReflectedTemp, bool ReflectedTempEnable)
		{
			// Emissivity is scaled by 10000 and truncated, not rounded; 0.5 gives 5000 = 0x1388,
			// stored as 0x88 then 0x13.
			_WriteData[(int)pyrominibus_index_t.iEmissivity] = (byte)((ushort)(Emissivity * 10000.0f) & 0x00FF);
			_WriteData[(int)pyrominibus_index_t.iEmissivity + 1] = (byte)(((ushort)(Emissivity * 10000.0f) & 0xFF00) >> 8);
			// The reflected temperature is scaled by 10 and rounded, then passed through short so
			// that negatives become two's complement; -12.3 gives -123 = 0xFF85, stored as 0x85
			// then 0xFF, which Process reads back as -12.3.
			_WriteData[(int)pyrominibus_index_t.iReflectedTemp] = (byte)((ushort)(short)Math.Round(ReflectedTemp * 10.0f, 0) & 0x00FF);
			_WriteData[(int)pyrominibus_index_t.iReflectedTemp + 1] = (byte)(((ushort)(short)Math.Round(ReflectedTemp * 10.0f, 0) & 0xFF00) >> 8);

			// The flag fills a whole register holding 1 or 0.
			if (ReflectedTempEnable == true)
			{
				_WriteData[(int)pyrominibus_index_t.iReflectedOnOff] = 1;
				_WriteData[(int)pyrominibus_index_t.iReflectedOnOff + 1] = 0;
			}
			else
			{
				_WriteData[(int)pyrominibus_index_t.iReflectedOnOff] = 0;
				_WriteData[(int)pyrominibus_index_t.iReflectedOnOff + 1] = 0;
			}

			InterfaceRequest req = new InterfaceRequest();
			req.slave = _SlaveAddress;
			req.command = (byte)Interface_Commands.MB_MW;	// Write multiple registers
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			req.data1 = _ReadData;
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);
			req.data2 = _WriteData;
			req.index2 = (int)pyrominibus_index_t.iReflectedOnOff;
			req.address2 = (ushort)pyrominibus_address_t.aReflectedOnOff;
			// 7 - 5 + 1 = 3 registers starting at byte offset 10: ReflectedOnOff, ReflectedTemp
			// and Emissivity, which sit next to each other in both the buffer and the register
			// map.
			req.quantity2 = (int)(pyrominibus_address_t.aEmissivity - pyrominibus_address_t.aReflectedOnOff + 1);
			req.repeat = false;
			req.attempt = 0;
			_RequestList.InsertNext(req);
		}

		public void WriteSerialNo_FOV(byte sentype, byte fov, uint serialno)
		{
			// SenType and SenFOV each take a whole register with the high byte zeroed, so only 0
			// to 255 can be written.
			_WriteData[(int)pyrominibus_index_t.iSenType] = sentype;
			_WriteData[(int)pyrominibus_index_t.iSenType + 1] = 0;
			_WriteData[(int)pyrominibus_index_t.iSenFOV] = fov;
			_WriteData[(int)pyrominibus_index_t.iSenFOV + 1] = 0;
			// The serial number is split low byte first across two registers; 0x12345678 is stored
			// as 0x78, 0x56, 0x34, 0x12, which matches how Process rebuilds it.
			_WriteData[(int)pyrominibus_index_t.iSerialNo] = (byte)(serialno & 0xFF);
			_WriteData[(int)pyrominibus_index_t.iSerialNo + 1] = (byte)((serialno >> 8) & 0xFF);
			_WriteData[(int)pyrominibus_index_t.iSerialNo + 2] = (byte)((serialno >> 16) & 0xFF);
			_WriteData[(int)pyrominibus_index_t.iSerialNo + 3] = (byte)((serialno >> 24) & 0xFF);


			InterfaceRequest req = new InterfaceRequest();
			req.slave = _SlaveAddress;
			req.command = (byte)Interface_Commands.MB_MW;	// Write multiple registers
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			req.data1 = _ReadData;
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);
			req.data2 = _WriteData;
			req.index2 = (int)pyrominibus_index_t.iSenType;
			req.address2 = (ushort)pyrominibus_address_t.aSenType;
			// 2 - 0 + 2 = 4 registers: type, field of view and the two serial-number registers.
			req.quantity2 = (int)(pyrominibus_address_t.aSerialNo - pyrominibus_address_t.aSenType + 2);
			req.repeat = false;
			req.attempt = 0;
			_RequestList.InsertNext(req);
		}



		/// <summary>
		/// Set analog output temperature range. BUT NOT IMPLEMENTED IN PyroMiniBus
		/// </summary>
		protected void WriteTemperatureRange(float T_Low, float T_High)
		{
		}


		/// <summary>
		/// Set Cooling Data and Direction
		/// </summary>
		public void WriteDCC(ushort DACA_Lo, ushort DACA_Hi)
		{
			// NO DCC / Cooling on MiniBus
		}

		/// <summary>
		/// Set Gain and Offset Calibration Values
		/// </summary>
		public void WriteCalibration(float Gain, float Offset)
		{
			// BitConverter uses the machine's byte order, and ProcessCal decodes with
			// BitConverter.ToSingle at the same offsets, so the round trip matches on one machine.
			byte[] gain = System.BitConverter.GetBytes(Gain);
			byte[] offset = System.BitConverter.GetBytes(Offset);

			_CalWriteData[(int)pyrominibus_cal_index_t.iGain] = gain[0];
			_CalWriteData[(int)pyrominibus_cal_index_t.iGain + 1] = gain[1];
			_CalWriteData[(int)pyrominibus_cal_index_t.iGain + 2] = gain[2];
			_CalWriteData[(int)pyrominibus_cal_index_t.iGain + 3] = gain[3];
			_CalWriteData[(int)pyrominibus_cal_index_t.iOffset] = offset[0];
			_CalWriteData[(int)pyrominibus_cal_index_t.iOffset + 1] = offset[1];
			_CalWriteData[(int)pyrominibus_cal_index_t.iOffset + 2] = offset[2];
			_CalWriteData[(int)pyrominibus_cal_index_t.iOffset + 3] = offset[3];


			InterfaceRequest req = new InterfaceRequest();
			req.slave = _SlaveAddress;
			req.command = (byte)Interface_Commands.MB_MW;	// Write multiple registers
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			req.data1 = _ReadData;
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);
			req.data2 = _CalWriteData;
			req.index2 = (int)pyrominibus_cal_index_t.iGain;
			req.address2 = (ushort)pyrominibus_cal_address_t.aGain;
			// 152 - 150 + 2 = 4 registers, two for Gain and two for Offset; V_OTS1, V_OTS2 and kO
			// are not written.
			req.quantity2 = (int)(pyrominibus_cal_address_t.aOffset - pyrominibus_cal_address_t.aGain + 2);
			req.repeat = false;
			req.attempt = 0;
			_RequestList.InsertNext(req);
		}



		/// <summary>
		/// Set Operation Mode (No control on MiniBus)
		/// </summary>
		public void WriteMode(mode_t NewMode)
		{

		}

		/// <summary>
		/// Set Average Mode
		/// </summary>
		protected void WriteProcessing( float AveragePeriod, float HoldPeriod, ProcessingType HoldMode)
		{
			// Maps the hold type to register code 2 for peak, 1 for valley and 0 for off; any
			// other value also writes 0.
			switch (HoldMode)
			{
				case ProcessingType.HoldPeak:
					_WriteData[(int)pyrominibus_index_t.iHoldMode] = 2;
					_WriteData[(int)pyrominibus_index_t.iHoldMode + 1] = 0;
					break;
				case ProcessingType.HoldValley:
					_WriteData[(int)pyrominibus_index_t.iHoldMode] = 1;
					_WriteData[(int)pyrominibus_index_t.iHoldMode + 1] = 0;
					break;
				case ProcessingType.HoldOff:
				default:
					_WriteData[(int)pyrominibus_index_t.iHoldMode] = 0;
					_WriteData[(int)pyrominibus_index_t.iHoldMode + 1] = 0;
					break;
					
			}

			// A zero period is sent as a raw 1, which Process reads back as 0.1 rather than 0; the
			// comparison is exact, so only 0.0 itself takes this branch.
			if (AveragePeriod == 0.0f)
			{
				_WriteData[(int)pyrominibus_index_t.iAveragePeriod] = 1;
				_WriteData[(int)pyrominibus_index_t.iAveragePeriod + 1] = 0;
			}
			else
			{
				// Periods are scaled by 10 and truncated; 2.5 gives 25 = 0x0019.
				_WriteData[(int)pyrominibus_index_t.iAveragePeriod] = (byte)((ushort)(AveragePeriod * 10.0f) & 0x00FF);
				_WriteData[(int)pyrominibus_index_t.iAveragePeriod + 1] = (byte)(((ushort)(AveragePeriod * 10.0f) & 0xFF00) >> 8);
			}
			if (HoldPeriod == 0.0f)
			{
				_WriteData[(int)pyrominibus_index_t.iHoldPeriod] = 1;
				_WriteData[(int)pyrominibus_index_t.iHoldPeriod + 1] = 0;
			}
			else
			{
				_WriteData[(int)pyrominibus_index_t.iHoldPeriod] = (byte)((ushort)(HoldPeriod * 10.0f) & 0x00FF);
				_WriteData[(int)pyrominibus_index_t.iHoldPeriod + 1] = (byte)(((ushort)(HoldPeriod * 10.0f) & 0xFF00) >> 8);
			}
			InterfaceRequest req = new InterfaceRequest();
			req.slave = _SlaveAddress;
			req.command = (byte)Interface_Commands.MB_MW;	// Write multiple registers
			req.address1 = (ushort)pyrominibus_address_t.aSenType;
			req.index1 = (int)pyrominibus_index_t.iSenType;
			req.data1 = _ReadData;
			req.quantity1 = (int)(pyrominibus_address_t.aError - pyrominibus_address_t.aSenType + 1);
			req.data2 = _WriteData;
			req.index2 = (int)pyrominibus_index_t.iHoldMode;
			req.address2 = (ushort)pyrominibus_address_t.aHoldMode;
			// 10 - 8 + 1 = 3 registers: hold mode at 8, hold period at 9 and average period at 10,
			// so all three are written every time.
			req.quantity2 = (int)(pyrominibus_address_t.aAveragePeriod - pyrominibus_address_t.aHoldMode + 1);
			req.repeat = false;
			req.attempt = 0;
			_RequestList.InsertNext(req);
		}



		/// <summary>
		/// Set Modbus Address
		/// </summary>
		protected void WriteModbusAddress(byte ModbusAddress)
		{
			// Only the low byte carries the new address; the high byte is zeroed.
			_WriteData[(int)pyrominibus_index_t.iModbusAddr] = ModbusAddress;
			_WriteData[(int)pyrominibus_index_t.iModbusAddr + 1] = 0;

			InterfaceRequest req = new InterfaceRequest();
			req.slave = _SlaveAddress;
			// A single-register write with no data1 part, unlike the other setters; it goes to the
			// current _SlaveAddress, and this object's _SlaveAddress is left unchanged afterwards.
			req.command = (byte)Interface_Commands.MB_WR;	// Write single register
			req.data2 = _WriteData;
			req.index2 = (int)pyrominibus_index_t.iModbusAddr;
			req.address2 = (ushort)pyrominibus_address_t.aModbusAddr;
			req.quantity2 = 1;
			req.repeat = false;
			req.attempt = 0;
			_RequestList.InsertNext(req);
		}


	//
	// Setpoints methods - Block 2 
	//

		/// <summary>
		/// Set Alarm Threshold, Hysteresis, Alarm Type, Reset Type
		/// </summary>
		protected void WriteAlarmSettings(Alarm.AlNum AlarmNo, Alarm.AlType AlarmType, Alarm.AlResetType AlarmResetType, AlTemperature AlarmTemp, float Setpoint, float Hysteresis)
		{
		}

		// 
		// Alarm methods / Simulation
		//

		/// <summary>
		/// Acknowledge alarms (Reset visible indicator)
		/// </summary>
		protected void AcknowledgeAlarms()
		{
		}

		/// <summary>
		/// Manual reset alarms
		/// </summary>
		protected void ResetAlarms()
		{
		}

		/// <summary>
		/// Is Alarm visible?
		/// </summary>
		protected bool VisibleAlarm(Alarm.AlNum Number)
		{
			// Reports false for every alarm number.
			return false;
		}

		/// <summary>
		/// Is Alarm Relay triggered?
		/// </summary>
		protected bool RelayAlarm(Alarm.AlNum Number)
		{
			return false;
		}

		/// <summary>
		/// Is Alarm verification Requested?
		/// </summary>
		protected bool CheckAlarms()
		{
			return false;
		}


		// 
		// GenericModbusDevice
		// 

		/// <summary>
		/// Get a single variable by string
		/// </summary>
		public override object Get(string Name)
		{
			// Names are matched exactly and case-sensitively, in this order, and a null Name
			// throws NullReferenceException before any match; values come back boxed, and a scaled
			// field cleared to null comes back as null.
			if (Name.Equals("SenType"))
				return data.SenType;
			if (Name.Equals("SenFOV"))
				return data.SenFOV;
			if (Name.Equals("SerialNo"))
				return data.SerialNo;
			if (Name.Equals("ModbusAddr"))
				return data.ModbusAddr;
			if (Name.Equals("ReflectedOnOff"))
				return data.ReflectedOnOff;
			if (Name.Equals("HoldMode"))
				return data.HoldMode;
			if (Name.Equals("Error"))
				return data.Error;
			if (Name.Equals("AL1STA0"))
				return data.AL1STA0;
			if (Name.Equals("AL2STA0"))
				return data.AL2STA0;
			if (Name.Equals("ReflectedTemp"))
				return data.ReflectedTemp;
			if (Name.Equals("Emissivity"))
				return data.Emissivity;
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
			// "Temperature" returns the value decoded from the unfiltered register at offset 30.
			if (Name.Equals("Temperature"))
				return data.Temperature;
			if (Name.Equals("SensorTemp"))
				return data.SensorTemp;
			if (Name.Equals("AL1SP"))
				return data.AL1SP;
			if (Name.Equals("AL1HYS"))
				return data.AL1HYS;
			if (Name.Equals("AL2SP"))
				return data.AL2SP;
			if (Name.Equals("AL2HYS"))
				return data.AL2HYS;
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
			// These two return the class constants, not readings from the device.
			if (Name.Equals("RangeMin"))
				return RangeMin;
			if (Name.Equals("RangeMax"))
				return RangeMax;

			// Any other name, including the setter command names, raises ArgumentException.
			throw new ArgumentException("Parameter does not exist", "Name");
		}

		/// <summary>
		/// Execute a device specific command
		/// </summary>
		public override object Command(string command, params object[] args)
		{
			// Arguments are unboxed directly, so each one must be boxed as exactly the listed
			// type; a double passed where a float is expected throws InvalidCastException, and too
			// few arguments throw IndexOutOfRangeException; setter commands return null.
			if (string.Equals(command, "WriteCompensation"))
			{
				WriteCompensation((float)args[0], (float)args[1], (bool)args[2]);
				return null;
			}
			if (string.Equals(command, "WriteSerialNo_FOV"))
			{
				WriteSerialNo_FOV((byte)args[0], (byte)args[1], (uint)args[2]);
				return null;
			}
			if (string.Equals(command, "WriteTemperatureRange"))
			{
				WriteTemperatureRange((float)args[0], (float)args[1]);
				return null;
			}
			if (string.Equals(command, "WriteDCC"))
			{
				WriteDCC((ushort)args[0], (ushort)args[1]);
				return null;
			}
			if (string.Equals(command, "WriteCalibration"))
			{
				WriteCalibration((float)args[0], (float)args[1]);
				return null;
			}
			if (string.Equals(command, "WriteMode"))
			{
				WriteMode((mode_t)args[0]);
				return null;
			}
			if (string.Equals(command, "WriteProcessing"))
			{
				WriteProcessing((float)args[0], (float)args[1], (ProcessingType)args[2]);
				return null;
			}
			if (string.Equals(command, "WriteModbusAddress"))
			{
				WriteModbusAddress((byte)args[0]);
				return null;
			}
			if (string.Equals(command, "WriteAlarmSettings"))
			{
				WriteAlarmSettings((Alarm.AlNum)args[0], (Alarm.AlType)args[1], (Alarm.AlResetType)args[2], (AlTemperature)args[3], (float)args[4], (float)args[5]);
				return null;
			}
			if (string.Equals(command, "AcknowledgeAlarms"))
			{
				AcknowledgeAlarms();
				return null;
			}
			if (string.Equals(command, "ResetAlarms"))
			{
				ResetAlarms();
				return null;
			}
			if (string.Equals(command, "VisibleAlarms"))
			{
				// These command names are plural, while the methods they call take a single alarm
				// number in args[0].
				return VisibleAlarm((Alarm.AlNum)args[0]);
			}
			if (string.Equals(command, "RelayAlarms"))
			{
				return RelayAlarm((Alarm.AlNum)args[0]);
			}
			if (string.Equals(command, "CheckAlarms"))
			{
				return CheckAlarms();
			}
			// The command text becomes the exception's parameter name.
			throw new ArgumentException("Invalid command", command);
		}


		protected uint ProcessWrite(uint arg)
		{
			// Returns 1 once FailCount() reaches 5 and 0 below that.
			if (_RequestList.FailCount() >= 5)
			{
				return 1;
			}
			return 0;
		}


		/// <summary>
		/// Write process data to memory - Block 1 Setpoints + Processes Values
		/// Implemented by Mini Bus
		/// </summary>
		protected override uint Process(uint arg)
		{
			// Call is happening every X ms!

			// Read system and setpoints memory
			if (_RequestList.FailCount() == 0)
			{
				// Each register is rebuilt as high byte << 8 plus low byte from two consecutive
				// buffer bytes; 0x02, 0x00 at offset 0 gives SenType 2.
				data.SenType = (ushort)(((ushort)_ReadData[(int)pyrominibus_index_t.iSenType + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iSenType]);
				data.SenFOV = (ushort)(((ushort)_ReadData[(int)pyrominibus_index_t.iSenFOV + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iSenFOV]);
				// SerialNo joins four bytes, low byte first, across the two serial-number
				// registers.
				data.SerialNo = (uint)(((uint)_ReadData[(int)pyrominibus_index_t.iSerialNo + 3] << 24) + ((uint)_ReadData[(int)pyrominibus_index_t.iSerialNo + 2] << 16) + ((uint)_ReadData[(int)pyrominibus_index_t.iSerialNo + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iSerialNo]);
				data.ModbusAddr = (ushort)(((ushort)_ReadData[(int)pyrominibus_index_t.iModbusAddr + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iModbusAddr]);
				data.ReflectedOnOff = (ushort)(((ushort)_ReadData[(int)pyrominibus_index_t.iReflectedOnOff + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iReflectedOnOff]);
				// The short cast makes the value signed before scaling; 0xE8, 0x03 is 1000 and
				// reads as 100.0 after dividing by 10, while 0x18, 0xFC is -1000 and reads as
				// -100.0.
				data.ReflectedTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iReflectedTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iReflectedTemp])) / 10.0f;
				// Emissivity uses the same signed decode divided by 10000; 5000 reads as 0.5.
				data.Emissivity = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iEmissivity + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iEmissivity])) / 10000.0f;
				data.HoldMode = (ProcessingType)(((ushort)_ReadData[(int)pyrominibus_index_t.iHoldMode + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iHoldMode]);
				data.HoldPeriod = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iHoldPeriod + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iHoldPeriod])) / 10.0f;
				data.AveragePeriod = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iAveragePeriod + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iAveragePeriod])) / 10.0f;
				data.AverageTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iAverageTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iAverageTemp])) / 10.0f;
				data.MinTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iMinTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iMinTemp])) / 10.0f;
				data.MaxTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iMaxTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iMaxTemp])) / 10.0f;
				data.FilteredTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iFilteredTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iFilteredTemp])) / 10.0f;
				data.Temperature = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iUnfilteredTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iUnfilteredTemp])) / 10.0f;
				data.SensorTemp = (float)((short)(((short)_ReadData[(int)pyrominibus_index_t.iSensorTemp + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iSensorTemp])) / 10.0f;
				data.Error = (ushort)(((ushort)_ReadData[(int)pyrominibus_index_t.iError + 1] << 8) + _ReadData[(int)pyrominibus_index_t.iError]);
				// Only a cycle with zero failures marks the data valid; with 1 to 9 failures
				// neither branch runs, so the previous values and data_valid stay as they were.
				data_valid = true;
			}
			else if (_RequestList.FailCount() >= 10)
			{
				// Invalid cureent read
				data.SenType = 0;
				// From 10 failures on, every field is cleared, integer fields to 0 and scaled
				// values to null, so readers do not see stale temperatures.
				data.SenFOV = 0;
				data.SerialNo = 0;
				data.ModbusAddr = 0;
				data.ReflectedOnOff = 0;
				data.ReflectedTemp = null;
				data.Emissivity = null;
				data.HoldMode = 0;
				data.HoldPeriod = null;
				data.AveragePeriod = null;
				data.AverageTemp = null;
				data.MinTemp = null;
				data.MaxTemp = null;
				data.FilteredTemp = null;
				data.Temperature = null;
				data.SensorTemp = null;
				data.Error = 0;
				// Invalid cureent read
				data_valid = false;
			}

			// Returns 0 whichever branch ran.
			return 0;
		}


		/// <summary>
		/// Protocol Routine for Process Data Read Block 2 Calibration Data Processing Implemented by Mini Bus
		/// Read Data sequence process memory
		/// </summary>
		protected uint ProcessCal(uint arg)
		{
			// Call is happening every x ms!
			if (_RequestList.FailCount() == 0)
			{
				// Offsets 0, 4, 8, 12 and 16 match the calibration index enum, and each float is
				// decoded in the machine's byte order, the same way WriteCalibration encodes it.
				caldata.V_OTS = BitConverter.ToSingle(_CalReadData, 0);
				caldata.V_OTS2 = BitConverter.ToSingle(_CalReadData, 4);
				caldata.kO = BitConverter.ToSingle(_CalReadData, 8);
				caldata.Gain = BitConverter.ToSingle(_CalReadData, 12);
				caldata.Offset = BitConverter.ToSingle(_CalReadData, 16);

			}
			else if (_RequestList.FailCount() >= 10)
			{
				// Invalid cureent read
				caldata.V_OTS = null;
				// Uses the same thresholds as Process, zero failures to refresh and 10 to clear,
				// but never changes data_valid.
				caldata.V_OTS2 = null;
				caldata.kO = null;
				caldata.Gain = null;
				caldata.Offset = null;
			}

			return 0;
		}


		/// <summary>
		/// Buffers have been read - copy
		/// </summary>
		protected bool _CopyAlarms()
		{
			// Always returns false.
			return false;
		}
	}
}

/*
 * Two plain data holders, one for a pyrometer's readings and settings and one for its calibration
 * values. The constructors set every nullable Single to null, so an unset value stays distinct
 * from a real 0.0. They set the integer fields to 0 and choose the enum defaults explicitly.
 */
using System;

namespace RalsaRo
{
    public class pyromini_t
    {
        public byte ModbusAddr;
        public byte SenType;
        /// <summary>
        /// Byte fields limit these codes to the range 0 to 255.
        /// </summary>
        public byte SenFOV;
        public UInt32 SerialNo;
        public Single? Temperature;
        public Single? SensorTemp;
        public Single? MaxTemp;
        public Single? MinTemp;
        public Single? AverageTemp;
        public Single? FilteredTemp;
        public Single? PCBTemp;
        public UInt16 ReflectedOnOff;
        public Single? ReflectedTemp;
        public Single? T_Low;
        public Single? T_High;
        public UInt16 SystemStatus;
        public float AveragePeriod;
        /// <summary>
        /// HoldOff is set explicitly rather than left as the enum's zero value, whose meaning is
        /// not shown here.
        /// </summary>
        public ProcessingType HoldMode;
        public float HoldPeriod;
        public Single? Emissivity;
        public Single? AL1SP;
        public Single? AL1HYS;
        public Single? AL2SP;
        public Single? AL2HYS;
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;
        public UInt16 AL1STA1;
        public UInt16 AL2STA1;

        public pyromini_t()
        {
            ModbusAddr = 0;
            SenType = 0;
            SenFOV = 0;
            SerialNo = 0;
            Temperature = null;
            SensorTemp = null;
            MaxTemp = null;
            MinTemp = null;
            AverageTemp = null;
            FilteredTemp = null;
            PCBTemp = null;
            ReflectedOnOff = 0;
            ReflectedTemp = null;
            T_Low = null;
            T_High = null;
            SystemStatus = 0;
            AveragePeriod = 0;
            HoldMode = ProcessingType.HoldOff;
            HoldPeriod = 0;
            Emissivity = null;
            AL1SP = null;
            AL1HYS = null;
            AL2SP = null;
            AL2HYS = null;
            AL1STA0 = 0;
            AL2STA0 = 0;
            AL1STA1 = 0;
            AL2STA1 = 0;
        }
    }

    public class pyromini_cal_t
    {
        public UInt16 DACA_Lo;
        public UInt16 DACA_Hi;
        public Single? Gain;
        public Single? Offset;
        public Single? kA;
        public Single? kO;
        public UInt16 Threshold;
        public Single? V_ATS;
        public Single? V_OTS;
        public Single? L_A;
        public Single? L_O;
        /// <summary>
        /// Takes the mode_t values: Normal (0x10) is temperature conversion, and 0x60 to 0x64
        /// select the 4 to 20 mA DAC calibration outputs.
        /// </summary>
        public PelbemexModbusDevice.mode_t OutputMode;

        public pyromini_cal_t()
        {
            DACA_Lo = 0;
            DACA_Hi = 0;
            Gain = null;
            Offset = null;
            kA = null;
            kO = null;
            Threshold = 0;
            V_ATS = null;
            V_OTS = null;
            L_A = null;
            L_O = null;
            // The default is Normal (0x10), not 0. An enum left at 0 here would match none of the
            // defined mode_t values.
            OutputMode = PelbemexModbusDevice.mode_t.Normal;
        }
    }
}

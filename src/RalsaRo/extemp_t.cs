/*
 * Plain holders for a device's decoded live values, calibration values and compensation values,
 * with no behaviour beyond their constructors. Each constructor sets every nullable reading to
 * null and every integer to zero, so a new object carries no measurement.
 */
using System;

namespace RalsaRo
{
    /// <summary>
    /// Live values: nullable floats let a reading be absent, while identity fields and status words
    /// use zero instead.
    /// </summary>
    public class extemp_t
    {
        public byte ModbusAddr;
        public byte SenType;
        public byte SenFOV;
        public UInt32 SerialNo;
        public float? Temperature;
        public float? SensorTemp;
        public float? MaxTemp;
        public float? MinTemp;
        public float? AverageTemp;
        public float? FilteredTemp;
        public float? PCBTemp;
        public UInt16 ReflectedOnOff;
        public float? ReflectedTemp;
        public float? T_Low;
        public float? T_High;
        public UInt16 SystemStatus;
        public float? AveragePeriod;
        public ProcessingType HoldMode;
        public float? HoldPeriod;
        public float? Emissivity;
        public float? AL1SP;
        public float? AL1HYS;
        public float? AL2SP;
        public float? AL2HYS;
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;
        public UInt16 AL1STA1;
        public UInt16 AL2STA1;

        public extemp_t()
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
            AveragePeriod = null;
            // Non-nullable, so it starts at HoldOff rather than null.
            HoldMode = ProcessingType.HoldOff;
            HoldPeriod = null;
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

    /// <summary>
    /// Calibration values: the DACA pair and Threshold are raw unsigned words, the rest nullable
    /// scaled values.
    /// </summary>
    public class extemp_cal_t
    {
        public UInt16 DACA_Lo;
        public UInt16 DACA_Hi;
        public float? Gain;
        public float? Offset;
        public float? kA;
        public float? kO;
        public UInt16 Threshold;
        public float? V_ATS;
        public float? V_OTS;
        public float? L_A;
        public float? L_O;
        public PelbemexModbusDevice.mode_t OutputMode;

        public extemp_cal_t()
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
            // OutputMode cannot be null, so it starts at Normal.
            OutputMode = PelbemexModbusDevice.mode_t.Normal;
        }
    }

    /// <summary>
    /// Compensation settings: two raw words and one nullable value, all empty on construction.
    /// </summary>
    public class extemp_comp_t
    {
        public UInt16 COMP_GAIN;
        public UInt16 COMP_OFFSET;
        public float? V_OTS2;

        public extemp_comp_t()
        {
            COMP_GAIN = 0;
            COMP_OFFSET = 0;
            V_OTS2 = null;
        }
    }
}

/*
 * Declares plain data holders for another sensor type: a general reading record, an unlock mode
 * word and a calibration record. Nullable floats start as null for no value, while integer fields
 * start at 0 and HoldMode starts at HoldOff. Nothing here reads from or writes to a device.
 */
using System;
using System.IO.Ports;

namespace RalsaRo
{   public class pyrominibus_t
    {
        // general read
        public UInt16 SenType;
        public UInt16 SenFOV;
        public UInt32 SerialNo;
        public UInt16 ModbusAddr;
        public UInt16 ReflectedOnOff;
        /// <summary>
        /// Each float? field stays null until a value is assigned; the constructor sets every one
        /// to null.
        /// </summary>
        public float? ReflectedTemp;
        public float? Emissivity;
        public ProcessingType HoldMode;
        public float? HoldPeriod;
        public float? AveragePeriod;
        public float? AverageTemp;
        public float? MinTemp;
        public float? MaxTemp;
        public float? FilteredTemp;
        public float? Temperature;
        public float? SensorTemp;
        /// <summary>
        /// Integer status fields default to 0 rather than null.
        /// </summary>
        public UInt16 Error;

        // alarm settings
        public float? AL1SP;
        public float? AL1HYS;
        public float? AL2SP;
        public float? AL2HYS;
        /// <summary>
        /// Alarm states default to 0, like the other integer fields.
        /// </summary>
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;

        public pyrominibus_t()
        {
            SenType = 0;
            SenFOV = 0;
            SerialNo = 0;
            ModbusAddr = 0;
            ReflectedOnOff = 0;
            ReflectedTemp = null;
            Emissivity = null;
            HoldMode = ProcessingType.HoldOff;
            HoldPeriod = null;
            AveragePeriod = null;
            AverageTemp = null;
            MinTemp = null;
            MaxTemp = null;
            FilteredTemp = null;
            Temperature = null;
            SensorTemp = null;
            Error = 0;
            AL1SP = null;
            AL1HYS = null;
            AL2SP = null;
            AL2HYS = null;
            AL1STA0 = 0;
            AL2STA0 = 0;
        }
    }

    public class pyrominibus_unlock_t
    {
        public UInt16 Mode;        

        public pyrominibus_unlock_t()
        {
            Mode = 0;
        }
    }

    /// <summary>
    /// Calibration values, each null until assigned.
    /// </summary>
    public class pyrominibus_cal_t
    {
        public float? V_OTS;
        public float? V_OTS2;
        public float? kO;
        public float? Gain;
        public float? Offset;

        public pyrominibus_cal_t()
        {
            V_OTS = null;       
            V_OTS2 = null;         
            kO = null;        
            Gain = null;
            Offset = null;
        }
    }
}

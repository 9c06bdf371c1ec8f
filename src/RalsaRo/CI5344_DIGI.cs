/*
 * Plain data holders for one device's Modbus values. ci5344_digi_t keeps identity, configuration,
 * temperature readings, error and alarm values as public fields, and ci5344_digi_unlock_t keeps a
 * single mode word. Identity, status and alarm state words are unsigned integers that start at
 * zero. Measured values and settings are nullable floats that start as null, so "no value yet"
 * stays distinct from a reading of zero.
 */
using System;


namespace RalsaRo
{
    /// <summary>
    /// Data structure for the CI-5344-DIGI Modbus process data.
    /// </summary>
    public class ci5344_digi_t
    {
        public UInt16 SenType;
        public UInt16 SenFOV;
        public UInt32 SerialNo;
        public UInt16 ModbusAddr;
        public UInt16 OutputType;
        public UInt16 ReflectedOnOff;
        /// <summary>
        /// A null here means the value has not been filled in; 0.0 is a real reading and must not
        /// be used as a placeholder.
        /// </summary>
        public float? ReflectedTemp;
        public float? Emissivity;
        public float? Transmissivity;
        public float? T_Low;
        public float? T_High;
        /// <summary>
        /// Starts at HoldOff, the same default that PelbemexExTemp falls back to when it loses
        /// comms.
        /// </summary>
        public ProcessingType HoldMode;
        public float? HoldPeriod;
        public float? AveragePeriod;
        public float? AverageTemp;
        public float? MinTemp;
        public float? MaxTemp;
        public float? FilteredTemp;
        public float? Temperature;
        public float? SensorTemp;
        public float? CJTemp;
        public UInt16 Error;
        public float? AL1SP;
        public float? AL1HYS;
        public float? AL2SP;
        public float? AL2HYS;
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;

        /// <summary>
        /// Constructor of ci5344_digi_t class.
        /// </summary>
        public ci5344_digi_t()
        {
            // Every field is set here except T_Low and T_High. As nullable floats, those two
            // already start as null.
            this.SenType          = 0;
            this.SenFOV           = 0;
            this.SerialNo         = 0;
            this.ModbusAddr       = 0;
            this.OutputType       = 0;
            this.ReflectedOnOff   = 0;
            this.ReflectedTemp    = null;
            this.Emissivity       = null;
            this.Transmissivity   = null;
            this.HoldMode         = ProcessingType.HoldOff;
            this.HoldPeriod       = null;
            this.AveragePeriod    = null;
            this.AverageTemp      = null;
            this.MinTemp          = null;
            this.MaxTemp          = null;
            this.FilteredTemp     = null;
            this.Temperature      = null;
            this.SensorTemp       = null;
            this.CJTemp           = null;
            this.Error            = 0;
            this.AL1SP            = null;
            this.AL1HYS           = null;
            this.AL2SP            = null;
            this.AL2HYS           = null;
            this.AL1STA0          = 0;
            this.AL2STA0          = 0;
        }
    }


    /// <summary>
    /// Data structure to hold the Modbus unlocking data used to unlock
    /// the CI-5344-DIGI Modbus registers.
    /// </summary>
    public class ci5344_digi_unlock_t
    {
        public UInt16 Mode;

        /// <summary>
        /// Constructor of the ci5344_digi_unlock_t class.
        /// </summary>
        public ci5344_digi_unlock_t()
        {
            this.Mode = 0;
        }
    }

}

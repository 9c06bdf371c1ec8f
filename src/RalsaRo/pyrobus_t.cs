namespace RalsaRo
{
    using System;

    /// <summary>
    /// internal representation of data from device.  Polled continuously.
    /// </summary>
    public class pyrobus_t
    {
        // generic
        public byte ModbusAddr;
        /// <summary>
        /// SerialNo holds 20 bits; the sensor type and field of view come from the same register
        /// pair.
        /// </summary>
        public byte SenType;
        public byte SenFOV;
        public UInt32 SerialNo;
        public Nullable<float> Temperature;
        public Nullable<float> SensorTemp;
        public Nullable<float> MaxTemp;
        public Nullable<float> MinTemp;
        public Nullable<float> AverageTemp;
        public Nullable<float> FilteredTemp;

        // mini only
        public UInt16 ReflectedOnOff;   // mini
        public Nullable<float> ReflectedTemp;   // mini
        /// <summary>
        /// Raw status bits: 0x0004 hold on, 0x0008 peak, 0x0080 reflected-temperature compensation
        /// on.
        /// </summary>
        public UInt16 SystemStatus; // mini
        /// <summary>
        /// Average and hold periods are held in seconds, the 1/20 s register values divided by 20.
        /// </summary>
        public float AveragePeriod;    // mini
        public ProcessingType HoldMode; // mini
        public float HoldPeriod;   // mini
        public Nullable<float> Emissivity;  // mini

        // generic (plus light family)
        public Nullable<float> AL1SP;
        public Nullable<float> AL1HYS;
        public Nullable<float> AL2SP;
        public Nullable<float> AL2HYS;
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;

        public pyrobus_t()
        {
            this.ModbusAddr = 0;
            this.SenType = 0;
            this.SenFOV = 0;
            this.SerialNo = 0;
            this.Temperature = null;
            this.SensorTemp = null;
            this.MaxTemp = null;
            this.MinTemp = null;
            this.AverageTemp = null;
            this.FilteredTemp = null;

            // mini only
            this.ReflectedOnOff = 0;
            this.ReflectedTemp = null;
            this.SystemStatus = 0;
            this.AveragePeriod = 0;
            this.HoldMode = ProcessingType.HoldOff;
            this.HoldPeriod = 0;
            this.Emissivity = null;

            // generic (plus light family)
            this.AL1SP = null;
            this.AL1HYS = null;
            this.AL2SP = null;
            this.AL2HYS = null;
            this.AL1STA0 = 0;
            this.AL2STA0 = 0;
        }
    }
}

/*
 * Defines two plain data holders, one for device readings and settings and one for calibration
 * values; neither has methods, so whatever decodes the device registers fills them.
 */
using System;
using System.Windows.Forms;
using FTD2XX_NET;
using System.IO.Ports;

namespace RalsaRo
{
    public class fibremini_t
    {
        public byte ModbusAddr;
        public byte SenType;
        public byte SenFOV;
        public UInt32 FibreLength;
        public UInt32 SerialNo;
        /// <summary>
        /// Nullable readings can be set to null to mean no value, while the plain numeric fields
        /// always hold a number, 0 by default.
        /// </summary>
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
        public float AveragePeriod;
        /// <summary>
        /// HoldMode holds HoldOff until something sets it.
        /// </summary>
        public ProcessingType HoldMode = ProcessingType.HoldOff;
        public float HoldPeriod;
        public float? Emissivity;
        public float? AL1SP;
        public float? AL1HYS;
        public float? AL2SP;
        public float? AL2HYS;
        public UInt16 AL1STA0;
        public UInt16 AL2STA0;
        public UInt16 AL1STA1;
        public UInt16 AL2STA1;
        public UInt32 LaserOn;

    }

    public class fibremini_cal_t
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
        /// <summary>
        /// OutputMode starts as Normal; the other calibration fields start at 0 or null.
        /// </summary>
        public PelbemexModbusDevice.mode_t OutputMode = PelbemexModbusDevice.mode_t.Normal;
    }

}

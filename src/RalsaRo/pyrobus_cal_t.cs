/*
 * Holds one device's calibration values as nullable floats, so a value not yet read can be told
 * apart from zero. The constructor sets every float to null and the output mode to Normal.
 */
namespace RalsaRo
{
    using System;

    public class pyrobus_cal_t
    {
        public Nullable<float> Gain;
        public Nullable<float> Offset;
        public Nullable<float> kA;
        public Nullable<float> kO;
        public Nullable<float> Vin;
        public Nullable<float> V_ATS;
        public Nullable<float> V_OTS;
        public Nullable<float> L_A;
        public Nullable<float> L_O;

        public PelbemexModbusDevice.mode_t OutputMode;

        public pyrobus_cal_t()
        {
            this.Gain = null;
            this.Offset = null;
            this.kA = null;
            this.kO = null;
            this.Vin = null;
            this.V_ATS = null;
            this.V_OTS = null;
            this.L_A = null;
            this.L_O = null;
            this.OutputMode = PelbemexModbusDevice.mode_t.Normal;
        }
    }
}

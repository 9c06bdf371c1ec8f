namespace RalsaRo
{
    /// <summary>
    /// The calibration modes are consecutive from 0x60 and step 4 mA per code. Code = 0x60 + (mA -
    /// 4) / 4, e.g. 12 mA gives 0x62.
    /// </summary>
    public abstract class PelbemexModbusDevice : GenericModbusDevice
    {
        /// <summary>
        /// Mode bit values
        /// </summary>
        public enum mode_t : int
        {
            /// <summary>
            /// Temperature conversion
            /// </summary>
            Normal = 0x10,

            /// <summary>
            /// Low Calibrate DAC output
            /// </summary>
            Cal_4mA = 0x60,

            /// <summary>
            /// Low Calibrate DAC output
            /// </summary>
            Cal_8mA = 0x61,

            /// <summary>
            /// High Calibrate DAC output
            /// </summary>
            Cal_12mA = 0x62,

            /// <summary>
            /// High Calibrate DAC output
            /// </summary>
            Cal_16mA = 0x63,

            /// <summary>
            /// High Calibrate DAC output
            /// </summary>
            Cal_20mA = 0x64

        }

        /// <summary>
        /// Status bit values
        /// </summary>
        public enum status_flags_t : int
        {
            /// <summary>
            /// Each flag is a single bit, so several can be tested in one status word with bitwise
            /// AND. For example, 0x0A holds dC_dF_f and PK_VL_f.
            /// </summary>
            dC_dF_f = 2,

            HOLDP_f = 4,

            PK_VL_f = 8,
            
            TB_EN_f = 128

        }


        protected PelbemexModbusDevice()
        {   
        }

    }
}

/*
 * Holds two DAC codes and the readings measured at them, then shifts both codes so they would read
 * 4.0 and 20.0. Callers set the codes, record a reading at each, then call Calibrate; on success
 * the getters return the corrected codes.
 */
using System;
using System.Windows.Forms;

namespace PelbeDex
{
    public class DCC_Calibration_Parameters
    {
        private UInt16 DACA_Lo, DACA_Hi;
        /// <summary>
        /// Nullable so that Calibrate can tell a reading that was never recorded.
        /// </summary>
        private float? Reading_Lo, Reading_Hi;

        public DCC_Calibration_Parameters(UInt16 DACA_Lo, UInt16 DACA_Hi)
        {
            this.DACA_Hi = DACA_Hi;
            this.DACA_Lo = DACA_Lo;
        }

        public void SetReading_Lo(float reading)
        {
            this.Reading_Lo = reading;
        }

        public void SetReading_Hi(float reading)
        {
            this.Reading_Hi = reading;
        }

        public void SetDACA_Lo(UInt16 DCC)
        {
            this.DACA_Lo = DCC;
        }
        public void SetDACA_Hi(UInt16 DCC)
        {
            this.DACA_Hi = DCC;
        }
        public UInt16 GetDACA_Lo()
        {
            return this.DACA_Lo;
        }
        public UInt16 GetDACA_Hi()
        {
            return this.DACA_Hi;
        }

        /// <summary>
        /// Fits a line through the two points: each code moves by (reading minus target) times code
        /// span over reading span. For codes 1000 and 5000 with readings 3.0 and 19.0, Lo becomes
        /// 1250 and Hi becomes 5250.
        /// </summary>
        public bool Calibrate()
        {
            if (this.Reading_Lo == null || this.Reading_Hi == null)
            {
                MessageBox.Show("Invalid DCC readings!", "DCC Calibration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            UInt16 Lo;
            UInt16 Hi;
            double mA, slope, offset;


            mA = (double)DACA_Lo;
            slope = (double)((Reading_Lo - 4.0) * ((float)DACA_Hi - (float)DACA_Lo) / (Reading_Hi - Reading_Lo));
            offset = mA - slope;
            // The cast truncates any fraction.
            Lo = (ushort)offset;


            mA = (double)DACA_Hi;
            slope = (double)((Reading_Hi - 20.0) * ((float)DACA_Hi - (float)DACA_Lo) / (Reading_Hi - Reading_Lo));
            offset = mA - slope;
            Hi = (ushort)offset;

            // An inverted pair is rejected and the stored codes are kept.
            if (Lo > Hi)
            {
                MessageBox.Show("DCC calibration out of range!", "DCC Calibration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            DACA_Lo = Lo;
            DACA_Hi = Hi;
            return true;
        }
    }
}

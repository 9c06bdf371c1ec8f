using System;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Step 2 of the output calibration: the sensor panel has set the output to 20 mA; with the
    /// current measured the codes are calibrated and written, then it goes back to the output page.
    /// </summary>
    public class Panel_DCC_Calibration2 : Panel_DCC_Calibration1
    {
        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_DCC_Calibration2"))
                return true;

            return false;
        }

        public Panel_DCC_Calibration2(GenericModbusDevice device, ChangePageDelegate ChangePage, DCC_Calibration_Parameters calparams)
            : base(device, ChangePage, calparams, 2, 20)
        {
        }

        protected override void Next(float reading)
        {
            _calparams.SetReading_Hi(reading);
            // Calibrate keeps the codes it refuses, and says why.
            if (!_calparams.Calibrate())
                return;

            _device.Command("WriteDCC", _calparams.GetDACA_Lo(), _calparams.GetDACA_Hi());
            // back to the output page, which sets the output back to normal
            Invoke(this._changepage, PageListItem.P_BackTwo);
        }
    }
}

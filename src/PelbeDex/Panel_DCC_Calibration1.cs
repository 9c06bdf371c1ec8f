using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_DCC_Calibration1 : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_DCC_Calibration1") == 0;
        }

        public Panel_DCC_Calibration1(GenericModbusDevice device, ChangePageDelegate ChangePage, DCC_Calibration_Parameters calparams)
        {
        }
    }
}

using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_CalibrationSettings : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_CalibrationSettings") == 0;
        }

        public Panel_CalibrationSettings(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}

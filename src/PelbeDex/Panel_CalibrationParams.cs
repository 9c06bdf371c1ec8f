using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_CalibrationParams : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_CalibrationParams") == 0;
        }

        public Panel_CalibrationParams(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}

using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Processing : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Processing") == 0;
        }

        public Panel_Processing(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}

using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Settings : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Settings") == 0;
        }

        public Panel_Settings(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}

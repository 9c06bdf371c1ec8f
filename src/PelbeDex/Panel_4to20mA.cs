using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_4to20mA : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_4to20mA") == 0;
        }

        public Panel_4to20mA(GenericModbusDevice device, ChangePageDelegate ChangePage, Units units)
        {
        }
    }
}

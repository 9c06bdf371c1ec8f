using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_DCCParams : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_DCCParams") == 0;
        }

        public Panel_DCCParams(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}

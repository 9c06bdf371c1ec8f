using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Emissivity : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Emissivity") == 0;
        }

        public Panel_Emissivity(GenericModbusDevice device, ChangePageDelegate ChangePage, Units units)
        {
        }
    }
}

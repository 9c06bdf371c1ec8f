using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Password : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Password") == 0;
        }

        public Panel_Password(ChangePageDelegate ChangePage, LockControl lockControl)
        {
        }
    }
}

using System.Windows.Forms;

namespace PelbeDex
{
    public class ModbusStats : Form
    {
    }
}

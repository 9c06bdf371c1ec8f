/*
 * Abstract base for hosted pages, which refresh through UpdateData and answer IsType for a string
 * id.
 */
using System.Windows.Forms;

namespace PelbeDex
{
    public abstract partial class UpdateableUserControl : UserControl
    {
        public UpdateableUserControl()
        {
            InitializeComponent();
        }
        public abstract void UpdateData();
        public abstract bool IsType(string id);
    }
}

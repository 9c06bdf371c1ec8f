using System.Diagnostics;

namespace RalsaRo
{
	/// <summary>
	/// Base class for bus devices. Process is the callback that request completions invoke, and
	/// data_valid reports whether the last poll produced usable data.
	/// </summary>
	public abstract class GenericModbusDevice
	{
		// Data members
		protected string id;
		protected byte _SlaveAddress;     //Modbus Address
		protected bool data_valid;

		/// <summary>
		/// Get a single variable by string
		/// </summary>
		public abstract object Get(string Name);

		/// <summary>
		/// Execute a device specific command
		/// </summary>
		public abstract object Command(string command, params object[] args);

		protected abstract uint Process(uint arg);

		/// <summary>
		/// Identify of this device
		/// </summary>
		public virtual bool IsType(string id_to_check)
		{
			// Ordinal, case-sensitive comparison against the device id string.
			return string.Compare(id, id_to_check) == 0;
		}

		/// <summary>
		/// Check if data valid
		/// </summary>
		public virtual bool DataValid()
		{
			return data_valid;
		}
	}
}

/*
 * Keeps an in-memory tree of serial ports and the Modbus devices attached to each, a lookup of one
 * port by its COM name, and a record describing a sensor kind. ConnectedPort keeps its devices in
 * an array that grows or shrinks by one element per add or remove, through Array.Resize each time.
 * PortInfo does not copy the port array it is given; it keeps the same reference plus the position
 * of the matching port.
 */
using System;
using System.Drawing;

// Connected Devices (Enumeration)

namespace RalsaRo
{
	public class ConnectedDevice
	{
		public string description;
		public GenericModbusDevice device;
		public int address;
		public int id;

		public ConnectedDevice()
		{
			this.description = "";
			this.device = null;
			this.address = 0;
			// -1 marks a device with no id assigned yet; both constructors start from it.
			this.id = -1;
		}

		public ConnectedDevice(string Description, GenericModbusDevice Device, int Address)
		{
			this.description = Description;
			this.device = Device;
			/// <summary>
			/// Modbus Address
			/// </summary>
			this.address = Address;
			this.id = -1;
		}
	}

	public class ConnectedPort
	{
		public string description;
		public string comport;
		public Modbus modbus;
		public InterfaceRequestList request_list;
		private bool expandable;


		/// <summary>
		/// Stays null until the first AddDevice; once the last device is removed it becomes an
		/// empty array rather than null, so readers must check for both.
		/// </summary>
		public ConnectedDevice[] device_list;

		public ConnectedPort()
		{
			this.description = "";
			this.comport = "";
			this.modbus = null;
			this.request_list = null;
			this.expandable = true;
			this.device_list = null;
		}

		public ConnectedPort(string Description, string ComPort, Modbus Bus, InterfaceRequestList RequestList, bool Expandable)
		{
			this.description = Description;
			this.comport = ComPort;
			this.modbus = Bus;
			this.request_list = RequestList;
			this.expandable = Expandable;
			this.device_list = null;
		}

		public void AddDevice(ConnectedDevice Device)
		{
			if (this.device_list == null)
			{
				this.device_list = new ConnectedDevice[1];
				this.device_list[0] = Device;
			}
			else
			{
				// Appends at the end, so devices keep insertion order; a list of 3 becomes 4 with
				// the new device at index 3.
				Array.Resize<ConnectedDevice>(ref this.device_list, this.device_list.Length + 1);
				this.device_list[this.device_list.Length - 1] = Device;
			}
		}

		public void RemoveDevice(ConnectedDevice Device)
		{
			int i;

			if (this.device_list == null)
			{
				return;
			}

			for (i = 0; i < this.device_list.Length; i++)
			{
				// Matches by reference and removes only the first match, so a device added twice
				// needs two calls; nothing changes when it is not found.
				if (this.device_list[i] == Device)
				{
					// Shifts later entries down one slot, then the resize drops the duplicated
					// last slot; removing index 1 of [A,B,C] gives [A,C,C], then [A,C].
					for (int j = i; j < this.device_list.Length - 1; j++)
					{
						this.device_list[j] = this.device_list[j + 1];
					}
					Array.Resize<ConnectedDevice>(ref this.device_list, this.device_list.Length - 1);
					return;
				}
			}
		}

		public void RemoveDevice(string Description)
		{
			int i;

			if (this.device_list == null)
			{
				return;
			}

			for (i = 0; i < this.device_list.Length; i++)
			{
				// Compares case-sensitively under the current culture and removes only the first
				// device whose description matches.
				if (string.Compare(this.device_list[i].description, Description) == 0)
				{
					for (int j = i; j < this.device_list.Length - 1; j++)
					{
						this.device_list[j] = this.device_list[j + 1];
					}
					Array.Resize<ConnectedDevice>(ref this.device_list, this.device_list.Length - 1);
					return;
				}
			}
		}
	}

	public class PortInfo
	{
		public string description;
		public string comport;
		public ConnectedPort[] port_list;
		public int index;

		public PortInfo()
		{
			this.description = "";
			this.comport = "";
			this.port_list = null;
			this.index = -1;
		}

		public PortInfo(string Description, string ComPort, ConnectedPort[] PortList)
		{
			this.description = Description;
			this.comport = ComPort;
			this.port_list = null;
			this.index = -1;
			// When PortList is null or no comport matches, port_list stays null and index stays
			// -1; otherwise the first matching port wins.
			if (PortList != null)
			{
				for (int i = 0; i < PortList.Length; i++)
				{
					if (string.Compare(PortList[i].comport, ComPort) == 0)
					{
						this.port_list = PortList;
						this.index = i;
						return;
					}
				}
			}
		}
	}

	public class SensorInfo
	{
		public string Description;
		public Type SensorType;
		public Image Icon1;
		public Image Icon2;

		public SensorInfo(string description, Type sensorType, Image icon1, Image icon2)
		{
			Description = description;
			SensorType = sensorType;
			Icon1 = icon1;
			Icon2 = icon2;
		}
	}
}

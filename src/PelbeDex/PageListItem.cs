/*
 * Numbers the page choices. Three members sit at -3 to -1, then eighteen members run unbroken from
 * 0 to 17.
 */
using RalsaRo;

namespace PelbeDex
{
	public enum PageListItem
	{
		P_BackThree=-3,
		P_BackTwo=-2,
		P_Previous=-1,

		P_Temperature=0,
		P_Emissivity=1,
		P_4to20mA =2,
		P_Processing=3,
		P_Graph=4,
		P_DCC=5,
		P_Calibration=6,
		P_VoltageCompensation=7,
		P_TempDetailed=8,
		P_Settings=9,
		P_Unlock=10,
		P_Password=11, 
		P_DCC_Calibration1=12,
		P_DCC_Calibration2=13,
        P_SerialNo_FOV = 14,
    P_DataLogging = 15,
    P_CalibrationSettings = 16,
    P_ModbusAddress = 17
    }
}

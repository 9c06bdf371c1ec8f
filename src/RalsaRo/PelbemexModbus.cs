/*
 * Enums shared by Modbus and InterfaceRequestList. Interface_Returns are the result codes set by
 * ProcessRxData and _TimeOut. Interface_Modes trace a transaction from SF through TX, WAIT, RX and
 * PRO to INIT and IDLE. Interface_Commands are cast to bytes and sent as function codes.
 */
using System.IO.Ports;
using SerialCommunications;
using DrameRo;

namespace RalsaRo
{
        public enum Interface_Returns
        {
                R_MB_INIT=0,
                R_MB_OK=16, // 0x10
                R_MB_TO=32, // 0x20
                R_MB_MM=48, //0x30
                R_MB_CRC=64, //0x40
                R_MB_EX=80 // 0x50
        }

        public enum Interface_Modes
        {
                M_MB_IDLE=0,
                M_MB_INIT=1,
                M_MB_TX=2,
                M_MB_WAIT=3,
                M_MB_RX=4,
                M_MB_PRO=5,
                M_MB_SF=6
        }

        public enum Interface_Commands
        {
                MB_NONE=0,
                MB_RC=0x01,
                MB_RI=0x02,
                MB_RD=0x03,
                MB_RR=0x04,
                MB_WC=0x05,
                MB_WR=0x06,
                MB_MC=0x0F,
                MB_MW=0x10,
                MB_MK=0x16,
                MB_RW=0x17,
                /// <summary>
                /// MB_UC and MB_UK go out as the function byte and the single data byte of the
                /// MB_Unlock frame.
                /// </summary>
                MB_UC=0x50,
                MB_UK=0xAA
        }
}

/*
 * Defines AlTemperature, a two-member choice, and Alarm_Flags, ten single-bit masks from 0x01 to
 * 0x200 that can be combined and tested with bitwise operators.
 */
namespace RalsaRo
{
        public enum AlTemperature
        {
                AlSensor=0,
                AlTarget=1
        }

        public enum Alarm_Flags
        {
                ALxEN=0x200,
                ALxHI=0x100,
                ALxOBJ=0x80,
                ALxADJ=0x40,
                ALxRS=0x20,
                ALxACK=0x10,
                ALxAU=0x08,
                ALxTRG=0x04,
                ALxFLA=0x02,
                ALxRLY=0x01
        }
}

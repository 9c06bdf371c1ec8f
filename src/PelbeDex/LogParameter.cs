/*
 * Defines loggable values, each giving a column name, a units label and its current value as text.
 * FloatLogParameter reads a float from a GenericModbusDevice by tag each time its value text is
 * requested, then checks it against a range. Out-of-range values either become High or Low or are
 * clamped to the nearest limit. Units conversion is applied only after that, followed by
 * formatting. The label comes from either a fixed string or a Units object.
 */
using RalsaRo;
using System;

namespace PelbeDex
{
    // so we can log many parameters
    public abstract class LogParameter
    {
        protected string _name;

        // call these to get the strings for output
        abstract public string GetNameString();
        abstract public string GetUnitsString();
        abstract public string GetValueString();

        public LogParameter(string name)
        {
            _name = name;
        }

    }

    // specific types of parameter


    public class FloatLogParameter : LogParameter
    {
        protected string _format;
        protected GenericModbusDevice _device;
        protected string _tag;
        protected float _minvalue;
        protected float _maxvalue;
        protected bool _showmax;        // to plot over range, set _showmax to true and this will show max whne too high
                                        // if false it will say "High" or "Low"
                                        // will say "----" no data and "????" if tag is invalid
        protected Units _units;
        /// <summary>
        /// Selects Units.FormatDiff instead of Units.Format for the conversion.
        /// </summary>
        protected bool _differential;
        protected string _valuestring;
        protected string _unitsstring;


        public FloatLogParameter(string name, string format, GenericModbusDevice device, string tag, float minvalue, float maxvalue, bool showmax, Units units, bool differential)
            : base(name)        
        {
            _format = format;
            _device = device;
            _tag = tag;
            _minvalue = minvalue;
            _maxvalue = maxvalue;
            _showmax = showmax;
            _units = units;
            _unitsstring = null;
            _differential = differential;
            
            // Filling _valuestring here means a device read happens during construction too.
            SetValueString();
        }

        public FloatLogParameter(string name, string format, GenericModbusDevice device, string tag, float minvalue, float maxvalue, bool showmax, string unitsstring, bool differential)
            : base(name)
        {
            _format = format;
            _device = device;
            _tag = tag;
            _minvalue = minvalue;
            _maxvalue = maxvalue;
            _showmax = showmax;
            _units = null; 
            _unitsstring = unitsstring;
            _differential = differential;

            SetValueString();
        }

        public override string GetNameString()
        {
            return _name;
        }

        public override string GetUnitsString()
        {
            // A fixed units string takes priority over the Units object; with neither, the units
            // column is blank.
            if (_unitsstring != null)
                return _unitsstring;
            if (_units != null)
                return _units.UnitString();
            return "";

        }

        public override string GetValueString()
        {
            // Each call reads the device again, so every logged sample reflects the current value.
            SetValueString();
            return _valuestring;
        }

        protected void SetValueString()
        {
            try
            {
                float val = (float)_device.Get(_tag);
                
                
                if (float.IsNaN(val))
                {
                    _valuestring = "-----";
                    return;
                }
                
                // With min 0, max 100 and _showmax false, 120 gives High and -5 gives Low; with
                // _showmax true they are clamped to 100 and 0 and then formatted.
                if (!_showmax && val > _maxvalue)
                {
                    _valuestring = "High";
                    return;
                }

                if (!_showmax && val < _minvalue)
                {
                    _valuestring = "Low";
                    return;
                }

                if (_showmax && val > _maxvalue)
                    val = _maxvalue;
                else if (_showmax && val < _minvalue)
                    val = _minvalue;

                // The range checks above use the raw device value, so the limits are in device
                // units, not converted ones.
                if (_units != null && !_differential)
                        val = _units.Format(val);                

                if(_units != null && _differential)
                    val = _units.FormatDiff(val);

                // _format is a composite format string; for example, {0:F1} turns 23.456 into
                // 23.5.
                _valuestring = String.Format(_format, val);
                return;
            }
            catch (ArgumentException)
            {
                // An ArgumentException thrown while reading or converting gives four question
                // marks; other exception types propagate to the caller.
                _valuestring = "????";
                return;
            }
            catch (NullReferenceException)
            {
                // A null reference, such as a null device, gives four dashes, which differs from
                // the five-dash NaN marker.
                _valuestring = "----";
                return;
            }
        }
    }
}

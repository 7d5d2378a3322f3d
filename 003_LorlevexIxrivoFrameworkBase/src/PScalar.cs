/*
 * Holds a typed scalar parameter whose value is either stored in _value or read live from a
 * mapping delegate. Every assignment to Value, whether direct, from text through SetValue or from
 * XML, clears any mapping. It then re-evaluates the registered range conditions to update
 * CurrentRangeId and raises ValueChanged and the data-changed notification. Text conversion uses
 * the invariant culture; a per-call format takes precedence over the static ValueOutputFormat,
 * which all parameters of the same closed TValue share. DerivedSerializeToXml writes the default,
 * unit and read-only state, and omits Value when it equals the default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;
namespace Lorlevex.Ixrivo.Framework.Base {
    public class PScalar<TValue> : Parameter
    {
        /// <summary>
        /// Subscribers receive the scalar and the value before the change; the new value is read
        /// from the scalar itself.
        /// </summary>
        public event Action<PScalar<TValue>, TValue> ValueChanged;
        protected void OnValueChanged(PScalar<TValue> pScalar, TValue oldValue)
        {
            if (ValueChanged != null)
            {
                ValueChanged(pScalar, oldValue);
            }
        }

        #region Manage Ranges
        /// <summary>
        /// Set the tracking flag so monitors know to record this parameter's value.
        /// </summary>
        public bool IsTracking { get; internal set; }
        // ranges keyed by condition id, each with its condition and the handler to execute when the condition is true.
        private readonly Dictionary<string, KeyValuePair<Condition<PScalar<TValue>>, Action<PScalar<TValue>>>> _rangeHandlerMap
          = new Dictionary<string, KeyValuePair<Condition<PScalar<TValue>>, Action<PScalar<TValue>>>>();
        #endregion

        public PScalar(string id = null, string label = null)
          : base(id, label)
        {
            Type = ParameterType.Scalar;
        }
        /// <summary>
        /// While a mapping is set, every read calls the delegate and _value is ignored until Value
        /// is assigned again.
        /// </summary>
        public TValue Value
        {
            get
            {
                if (_mapping != null)
                {
                    return _mapping();
                }
                else
                {
                    return _value;
                }
            }
            set
            {
                // A read-only parameter ignores the assignment silently: no range handling, no
                // events.
                if (ValueIsReadOnly)
                {
                    return;
                }
                // Read through the getter, so for a mapped parameter the old value is the
                // mapping's current result.
                var oldValue = Value;
                // only set the changed flag if change tracking is on and the value has changed.
                if (Parameter.ValueChangedTracking && !Equals(value, oldValue))
                {
                    // The flag is only ever set to true here; nothing in this class clears it.
                    ValueHasChanged = true;
                }
                _value = value;
                _mapping = null;    // make sure we are not supposed to be mapped.
                // Ranges are handled before the events fire, so ValueChanged subscribers already
                // see the new CurrentRangeId. The events are raised even when the new value equals
                // the old one.
                HandleParameterRanges();
                OnValueChanged(this, oldValue);
                OnDataChanged(this, "Value");
            }
        }
        public IUnit Unit { get; set; }
        public TValue DefaultValue { get; set; }
        public bool Tracking { get; set; }
        /// <summary>
        /// When set true, this parameter's value cannot be changed in the scenario.
        /// </summary>
        public bool ValueIsReadOnly { get; set; }


        /// <summary>
        /// Normally parameters will use ToString to convert between text used externally and text
        /// used within the framework. To over-ride the parameter type and/or format, create a PScalar
        /// and set its ValueOutputFormat property.  NOTE: ONLY those parameters of the declared type will
        /// be overridden.  For example if the declared type is Double, then only Doubles will use this
        /// format converter.  In addition if you set a UOM, then output conversions to this format (ex: milli-newtons)
        /// may not match your value and format settings.  IF YOU SET THESE FORMATS YOU ARE ON YOUR OWN!
        /// </summary>
        public static string ValueOutputFormat { get; set; }
        /// <summary>
        /// Any stops at the first condition that holds, so at most one handler runs per assignment,
        /// chosen in dictionary enumeration order. With an empty map, or with no condition true,
        /// the range becomes "normal".
        /// </summary>
        private void HandleParameterRanges()
        {
            // pick the first range that condition is met.
            if (_rangeHandlerMap.Any(pair1 => ExecuteRangeHandler(pair1.Key))) return;
            // if no condition match, set the range to normal.
            CurrentRangeId = "normal";
        }
        /// <summary>
        /// CurrentRangeId is set before the handler runs, so the handler sees its own range id; a
        /// null handler only switches the range.
        /// </summary>
        private bool ExecuteRangeHandler(string rangeId)
        {
            if (_rangeHandlerMap.ContainsKey(rangeId))
            {
                var lKvp = _rangeHandlerMap[rangeId];
                var lCondition = lKvp.Key;
                var lHandler = lKvp.Value;
                if (lCondition.IsTrueFor(this))
                {
                    CurrentRangeId = rangeId;
                    if (lHandler != null)
                    {
                        lHandler(this);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Set by SetMapping and cleared by any assignment to Value.
        /// </summary>
        private Func<TValue> _mapping;
        private TValue _value;
        /// <summary>
        /// Yields four accepted element names: the type name, "Bool", "PBool", and the type name
        /// with a "P" prefix. A Nullable type is named "Null" plus its underlying type, so int?
        /// gives "NullInt32", "Bool", "PBool", "PNullInt32" and double gives "Double", "Bool",
        /// "PBool", "PDouble".
        /// </summary>
        public override IEnumerable<string> AllowedXmlNames
        {
            get
            {
                {
                    var name = typeof(TValue).Name;
                    if (name == "Nullable`1")
                    {
                        name = "Null" + typeof(TValue).GetGenericArguments()[0].Name;
                    }
                    yield return name;
                }
                yield return "Bool";
                yield return "PBool";
                {
                    var name = typeof(TValue).Name;
                    if (name == "Nullable`1")
                    {
                        name = "Null" + typeof(TValue).GetGenericArguments()[0].Name;
                    }
                    yield return "P" + name;
                }
            }
        }
        /// <summary>
        /// A null scalar converts to default(TValue) instead of throwing.
        /// </summary>
        public static implicit operator TValue(PScalar<TValue> pScalar)
        {
            return pScalar == null ? default(TValue) : pScalar.Value;
        }
        /// <summary>
        /// Produces "Id=value" using the default formatting rules of GetValueString.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}={1}", Id, ValueString());
        }
        public override string ValueString(string valueOutputFormat = null)
        {
            return GetValueString(Value, valueOutputFormat);
        }
        public override string DefaultValueString(string valueOutputFormat = null)
        {
            return GetValueString(DefaultValue, valueOutputFormat);
        }
        /// <summary>
        /// The checks apply in order: null (including a Nullable with no value, which boxes to
        /// null) gives NullValueStr, then the per-call format, then the static format, then plain
        /// invariant conversion. For example, 1.5 with format "F3" becomes "{0:F3}" and yields
        /// "1.500".
        /// </summary>
        private static string GetValueString(TValue val, string valueOutputFormat = null)
        {
            if (ReferenceEquals(val, null))
            {
                return NullValueStr;
            }
            if (!string.IsNullOrEmpty(valueOutputFormat))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:" + valueOutputFormat + '}', val);
            }
            if (!string.IsNullOrEmpty(ValueOutputFormat))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:" + ValueOutputFormat + '}', val);
            }
            return Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NULL string is used to create a null value.  It is only used when the Nullable type of
        /// an underlying Scalar type is being created.
        /// </summary>
        public static string NullValueStr = "NULL";

        /// <summary>
        /// On a parse failure Value is left untouched and false is returned. A read-only parameter
        /// still returns true, because the setter ignores the assignment without reporting it.
        /// </summary>
        public override bool SetValue(string textValue)
        {
            var success = false;
            var val = default(TValue);
            var converted = CommonUtil.TryParse(textValue, ref val);
            if (converted)
            {
                Value = val;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public override bool SetDefaultValue(string textValue)
        {
            // Unlike SetValue, this method catches parse exceptions and reports them as false.
            // Changing DefaultValue does not touch Value or raise any event.
            try
            {
                var success = false;
                var val = default(TValue);
                var converted =
                  CommonUtil.TryParse(textValue, ref val);

                if (converted)
                {
                    DefaultValue = val;
                    success = true;
                }
                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Equivalent to assigning Value, with the same read-only, range and event behaviour.
        /// </summary>
        public void SetValue(TValue newValue)
        {
            Value = newValue;
        }

        /// <summary>
        /// Installing a mapping raises no ValueChanged and does not re-evaluate ranges; only a
        /// data-changed notification without a property name is sent.
        /// </summary>
        public void SetMapping(Func<TValue> mapping)
        {
            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }
            _mapping = mapping;
            // need to refresh the user interface if this value is backed by a mapping.
            OnDataChanged(this, null);
        }
        public bool ValueIsMapped => _mapping != null;
        /// <summary>
        /// Conditions are keyed by their Id, so a second condition with the same Id replaces the
        /// earlier pair. Ranges are not re-evaluated here; CurrentRangeId changes only at the next
        /// Value assignment. Exceptions from the map, such as a null Id key, are logged and not
        /// rethrown.
        /// </summary>
        public void SetRangeHandler(Condition<PScalar<TValue>> condition, Action<PScalar<TValue>> handler = null)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            try
            {
                if (!_rangeHandlerMap.ContainsKey(condition.Id))
                {
                    _rangeHandlerMap.Add(condition.Id, new KeyValuePair<Condition<PScalar<TValue>>, Action<PScalar<TValue>>>(condition, handler));
                }
                else
                {
                    _rangeHandlerMap[condition.Id] = new KeyValuePair<Condition<PScalar<TValue>>, Action<PScalar<TValue>>>(condition, handler);
                }
            }
            catch (Exception e)
            {
                LogManager.Log(e);
            }
        }

        /// <summary>
        /// Null until the first Value assignment, and afterwards either a condition Id or "normal".
        /// </summary>
        public string CurrentRangeId { get; private set; }

        /// <summary>
        /// Each recognised attribute is removed once it is consumed, so the attributes left on the
        /// element are the ones no handler accepted. Failed parses set the result to false but do
        /// not stop the loop.
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            var result = base.DerivedSetDataByXml(xroot, file);
            // parse specialized data.
            var setValue = false;
            var updateDefault = false;
            // The new read-only flag is applied only at the end, so ValueIsReadOnly="true" does
            // not block the Value given in the same element.
            var readOnly = ValueIsReadOnly;
            // Iterating a copied list lets the loop remove attributes from the element while
            // walking them.
            var lAttributes = xroot.Attributes().ToList();
            foreach (var attr in lAttributes)
            {
                switch (attr.Name.ToString())
                {
                    case "Value":
                        TValue val;
                        if (CommonUtil.TryParseType(attr.Value, out val))
                        {
                            Value = val;
                            setValue = true;
                            attr.Remove();
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case "DefaultValue":
                    case "Default":
                        TValue val1;
                        if (CommonUtil.TryParseType(attr.Value, out val1))
                        {
                            DefaultValue = val1;
                            updateDefault = true;
                            attr.Remove();
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case "ValueOutputFormat":
                    case "OutputFormat":
                        // This assigns the static property, which changes output for every
                        // parameter of this TValue.
                        ValueOutputFormat = attr.Value;
                        attr.Remove();
                        break;
                    case "ValueUnit":
                    case "Unit":
                        IUnit newValue;
                        if (XmlHelper.TryParse(attr.Value, out newValue))
                        {
                            Unit = newValue;
                            attr.Remove();
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case "Tracking":
                        // bool.Parse throws on invalid text, whereas an unparseable
                        // ValueIsReadOnly below is simply ignored and left on the element.
                        Tracking = bool.Parse(attr.Value);
                        attr.Remove();
                        break;
                    case "ValueIsReadOnly":
                        bool flag;
                        if (bool.TryParse(attr.Value, out flag))
                        {
                            readOnly = flag;
                            attr.Remove();
                        }
                        break;
                }
            }
            XmlHelper.RemoveIfEmpty(xroot);
            // Handle setting defaults
            if (!setValue)
            {
                if (updateDefault)
                {
                    Value = DefaultValue;
                }
            }
            ValueIsReadOnly = readOnly;
            return result;
        }

        /// <summary>
        /// DefaultValue is written only when it differs from default(TValue), so a double default
        /// of 0 is omitted. A Value attribute produced by the base call is dropped when the value
        /// equals the default.
        /// </summary>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            var element = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            if (!Equals(DefaultValue, default(TValue)))
            {
                // Add in the Default value.
                element.Add(new XAttribute("DefaultValue", DefaultValueString()));
            }
            if (Equals(DefaultValue, Value))
            {
                var lAttr = element.Attribute("Value");
                lAttr?.Remove();
            }
            if (Unit != null)
            {
                // Written as "Quantity:Symbol", the same text the Unit attribute is parsed from on
                // load.
                element.Add(new XAttribute("Unit", Unit.Quantity + ":" + Unit.Symbol));
            }
            if (ValueIsReadOnly)
            {
                element.Add(new XAttribute("ValueIsReadOnly", ValueIsReadOnly));
            }
            return element;
        }
        /// <summary>
        /// Produces, for example, "speed&lt;Double&gt;=1.5" for a double parameter with Id "speed".
        /// </summary>
        public override string GetLogId(LogIdType logIdType = LogIdType.GenericId)
        {
            return string.Format("{0}<{1}>={2}", Id, typeof(TValue).Name, ValueString());
        }
    }
}

/*
 * Wraps a double scalar parameter and adds a left bound, a right bound and a display scale. The
 * value and its string forms are read and written through the inner PScalar, so the wrapper holds
 * no value of its own. The bounds are stored next to the value, and the Value setter passes
 * through without checking them. XML output uses the element name DoubleBounds with Left, Right,
 * Value, DefaultValue and an optional Unit attribute. XML input consumes each attribute it can
 * apply by removing it from the element.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Xml.Linq;


namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Параметр модели, являющейся переменной величиной, ограниченной двухсторонними границами.
    /// </summary>
    public class PDoubleBounds : Parameter
    {
        /// <summary>
        /// Внутренний скалярный параметр
        /// </summary>
        public readonly PScalar<double> PScalar;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        /// <param name="id">идентификатор параметра</param>
        public PDoubleBounds(PScalar<double> pScalar, string id = null)
            : base(id ?? pScalar.Id, pScalar.Label)
        {
            // The id argument replaces the scalar's Id only when it is non-null, and Label always
            // comes from the scalar. Value and all of the string methods below act on this stored
            // scalar.
            PScalar = pScalar;
            //по умолчанию ограничений не существует - указываем явно
            LeftBound = pScalar.Value;
            // Both bounds start at the current value, so a scalar holding 5 gives the range [5 -
            // 5] until a caller sets the bounds.
            RightBound = pScalar.Value;
            // Scale starts at 10 and is not read anywhere in this class.
            Scale = 10;
        }

        /// <summary>
        /// Значение параметра
        /// </summary>
        public double Value
        {
            get { return PScalar.Value; }
            set { PScalar.Value = value; }
        }

        /// <summary>
        /// Левая граница
        /// </summary>
        public double LeftBound { get; set; }

        /// <summary>
        /// Правая граница
        /// </summary>
        public double RightBound { get; set; }

        /// <summary>
        /// Масштаб отображения шкалы
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// Parsing is delegated to the scalar, and the result is true only when the scalar accepted
        /// the text.
        /// </summary>
        public override bool SetValue(string val)
        {
            return PScalar.SetValue(val);
        }

        public override bool SetDefaultValue(string val)
        {
            return PScalar.SetDefaultValue(val);
        }

        public override string ValueString(string valueOutputFormat = null)
        {
            return PScalar.ValueString(valueOutputFormat);
        }

        public override string DefaultValueString(string valueOutputFormat = null)
        {
            return PScalar.DefaultValueString(valueOutputFormat);
        }

        #region XML

        public override IEnumerable<string> AllowedXmlNames
        {
            get
            {
                yield return "DoubleBounds";
            }
        }

        /// <summary>
        /// The element is renamed to the first allowed name, DoubleBounds. The bounds are written
        /// as raw doubles, while Value and DefaultValue use the scalar's default output format.
        /// </summary>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            xRoot.Name = AllowedXmlNames.First();

            //добавляем ограничения
            xRoot.Add(new XAttribute("Left", LeftBound));
            xRoot.Add(new XAttribute("Right", RightBound));

            xRoot.Add(new XAttribute("Value", PScalar.ValueString()));
            xRoot.Add(new XAttribute("DefaultValue", PScalar.DefaultValueString()));
            // Unit is written as "Quantity:Symbol" and only when the scalar has a unit, so the
            // attribute is absent for unitless values.
            if (PScalar.Unit != null)
                xRoot.Add(new XAttribute("Unit", PScalar.Unit.Quantity + ":" + PScalar.Unit.Symbol));

            return xRoot;
        }

        /// <summary>
        /// Reads Left, Right, DefaultValue and Value; Unit is left on the element and is not applied
        /// here.
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            // The attributes are snapshotted with ToList because matched ones are removed while
            // the loop runs.
            foreach (var xa in xroot.Attributes().ToList())
            {
                double d;
                switch (xa.Name.ToString())
                {
                    case "Left":
                        // An unparseable bound keeps its previous value, and continue leaves the
                        // attribute on the element.
                        if (!Util.CommonUtil.TryParseType(xa.Value, out d))
                            continue;
                        LeftBound = d;
                        xa.Remove();
                        break;
                    case "Right":
                        if (!Util.CommonUtil.TryParseType(xa.Value, out d))
                            continue;
                        RightBound = d;
                        xa.Remove();
                        break;
                    case "DefaultValue":
                        // Value and DefaultValue are applied in the order the attributes appear,
                        // and each attribute is removed only when the scalar accepted it.
                        if (SetDefaultValue(xa.Value))
                            xa.Remove();
                        break;
                    case "Value":
                        if (SetValue(xa.Value))
                            xa.Remove();
                        break;

                }
            }
            // The method returns true whatever happens, so a failed attribute shows up only as an
            // attribute left on the element.
            return true;
        }

        #endregion

        public override string ToString()
        {
            // For a value of 3.5 with bounds 1 and 10, this gives "3.5 [1 - 10]" in the current
            // culture's number format.
            return string.Format("{0} [{1} - {2}]", PScalar.Value, LeftBound, RightBound);
        }
    }
}

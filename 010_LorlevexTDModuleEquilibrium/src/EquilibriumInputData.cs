/*
 * Holds the input of an equilibrium calculation (strategy, method options, per-point element
 * totals and temperature subtasks) and moves it to and from XML. The method options default to
 * AlgLibCalcOptions, and Validate requires options and at least one subtask. SetDataByXml reads
 * back the element layout that SerializeToXml writes, with compositions stored as
 * invariant-culture values joined by ';'.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium
{
    public class EquilibriumInputData : ITDInputData, IXmlSerializable
    {
        public CalcStrategyName CalcStrategyName { get; set; }

        public CalcMethodOptions CalcMethodOptions { get; set; }
		public List<double[]> ElementalCompositions { get; set; }
		private List<EquilibriumSubTaskData> _subTaskData = new List<EquilibriumSubTaskData>();

		public EquilibriumInputData()
		{
			CalcMethodOptions = new AlgLibCalcOptions("AlgLibCalcOptions", null);
		}

	    public List<EquilibriumSubTaskData> SubTaskData
	    {
			set
			{
				_subTaskData = value;
			}
			get
			{
				return _subTaskData;
			}
	    }

        #region Members of ITDInputData

        public bool Validate()
        {
			if (CalcMethodOptions == null)
				return false;
			if(SubTaskData == null || SubTaskData.Count == 0)
				return false;
            return true;
        }

        #endregion

        #region Members of IXmlSerializable

        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            // The root is named after the runtime type, so a derived class writes a different
            // element name.
            XElement xElement = new XElement(this.GetType().Name);
            xElement.Add(new XAttribute("CalcStrategyName", CalcStrategyName));

			XElement subTaskData = new XElement("SubTaskData");
			foreach (var element in SubTaskData)
			{
				subTaskData.Add(element.SerializeToXml(options, fileInfo));
			}
	        xElement.Add(subTaskData);
	        // Элементный состав: по строке на точку
	        if (ElementalCompositions != null)
	            xElement.Add(new XElement("ElementalCompositions", ElementalCompositions.Select(c => new XElement("Composition",
	                c.Select(v => v.ToString(CultureInfo.InvariantCulture)).GetSequence(";")))));

            // The options element is renamed to CalcMethodOptions because SetDataByXml looks for
            // that name.
            var optionsElement = CalcMethodOptions.SerializeToXml(options, fileInfo);
            optionsElement.Name = "CalcMethodOptions";
            xElement.Add(optionsElement);


            return xElement;
        }

        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            //Получаем атрибуты
            var xAttribute = xElement.Attribute("CalcStrategyName");
            // A missing or unparseable CalcStrategyName rejects the whole element before any child
            // is read.
            if (xAttribute == null)
                return false;

            CalcStrategyName result;
            if (!CalcStrategyName.TryParse(xAttribute.Value, out result))
                return false;

            CalcStrategyName = result;


            //получаем элементы
            foreach (XElement el in xElement.Elements())
            {
                string name = el.Name.ToString();

                // Child elements with other names are ignored.
                switch (name)
                {
	                case "SubTaskData":
	                {
						// Parsed subtasks are appended to the current list, which is not cleared
						// first.
						if(SubTaskData == null)
							SubTaskData = new List<EquilibriumSubTaskData>();
						foreach (var element in el.Elements())
						{
							EquilibriumSubTaskData subTaskData = EquilibriumSubTaskData.Parse(element);
							SubTaskData.Add(subTaskData);
						}
					}
						break;
					case "ElementalCompositions":
						// Each Composition holds a ';'-separated list in invariant culture; a
						// malformed number makes double.Parse throw.
						ElementalCompositions = el.Elements("Composition").Select(c => EqUtils.ParseToSequence(c.Value, ";"
							, str => double.Parse(str, CultureInfo.InvariantCulture)).ToArray()).ToList();
						break;
					#region CalcMethodOptions
					case "CalcMethodOptions":
                        CalcMethodOptions calcMethodOptions = null;
                        // A failed creation returns false but leaves the strategy, subtasks and
                        // compositions already read in place; a null result keeps the current
                        // options.
                        if (!ElementGenerator.Instance.Create(el, file, out calcMethodOptions))
                        {
                            return false;
                        }
                        if (calcMethodOptions != null)
                            CalcMethodOptions = calcMethodOptions;
                        break;
                        #endregion

                }
            }

            return true;
        }

        #endregion
    }
}

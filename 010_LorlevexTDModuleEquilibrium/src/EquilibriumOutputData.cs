/*
 * Stores equilibrium results, one OutputParameters per calculated point, and writes and reads them
 * as XML. Each point becomes an EquilibriumResult element whose attributes hold temperature,
 * pressure, Gibbs energies, iteration count and an optional exit code. A child element holds
 * substance names and amounts as two parallel ';'-separated lists. Reading restores those values,
 * while reaction coordinates and matrices exist only in memory.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using Lorlevex.TeDy.Base;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.TDModule.Equilibrium
{
	public class EquilibriumOutputData: Collection<OutputParameters>, ITDOutputData, IXmlSerializable
    {
		public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
		{
			XElement root = new XElement("EquilibriumOutputData");

			foreach (OutputParameters eqOut in this)
			{
				// Energies, temperature, pressure, iteration count, exit code and amounts are copied
				// and written; reaction data are not.
				OutputParameters outputParameters = new OutputParameters
				{
					IterCount = eqOut.IterCount,
					ExitCode = eqOut.ExitCode,
					EnergGibbs = eqOut.EnergGibbs,
					EnergGibbsSpec = eqOut.EnergGibbsSpec,
					Pressure = eqOut.Pressure,
					Temperature = eqOut.Temperature
				};
				foreach (KeyValuePair<string, double> pair in eqOut.QuantitiesMap)
				{
					outputParameters.QuantitiesMap.Add(pair.Key, pair.Value);
				}
				root.Add(outputParameters.SerializeToXml(options, fileInfo));
			}
			return root;
		}

		public bool SetDataByXml(XElement xElement, FileInfo file = null)
		{
			// Expects the element passed in to contain EquilibriumOutputData children, one level
			// above the root that SerializeToXml returns; results are appended to the collection,
			// and true is returned in every case.
			foreach (XElement el in xElement.Elements())
			{
				string name = el.Name.ToString();

				if (name == "EquilibriumOutputData")
				{
					foreach (XElement element in el.Elements())
					{
						OutputParameters outputParameters = new OutputParameters();
						outputParameters.SetDataByXml(element, file);
						Add(outputParameters);
					}
				}
			}
			return true;
		}
	}
	public class OutputParameters
	{
		public int IterCount { get; set; }
		public string ExitCode { get; set; }
		public double EnergGibbs { get; set; }
		public double EnergGibbsSpec { get; set; }
		public Dictionary<string, double> QuantitiesMap { get; private set; }

		public double Temperature { get; set; }
		public double Pressure { get; set; }
		/// <summary>
		/// These two are neither written to nor read from XML.
		/// </summary>
		internal List<double> CoordinatesReact { get; set; }
		internal List<List<double>> MatrixReacts { get; set; }

		public OutputParameters()
		{
			QuantitiesMap = new Dictionary<string, double>();

			CoordinatesReact = new List<double>();
			MatrixReacts = new List<List<double>>();
		}

		public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
		{
			// Numbers use invariant culture; a null ExitCode adds no attribute, because XElement
			// ignores null content.
			XElement result = new XElement("EquilibriumResult",
				new XAttribute("Temperature", Temperature.ToString(System.Globalization.CultureInfo.InvariantCulture)),
				new XAttribute("EnergGibbs", EnergGibbs.ToString(System.Globalization.CultureInfo.InvariantCulture)),
				new XAttribute("EnergGibbsSpec", EnergGibbsSpec.ToString(System.Globalization.CultureInfo.InvariantCulture)),
				new XAttribute("Pressure", Pressure.ToString(System.Globalization.CultureInfo.InvariantCulture)),
				new XAttribute("IterCount", IterCount),
				ExitCode == null ? null : new XAttribute("ExitCode", ExitCode)
				);

			#region Состав

			XElement xQuantitiesMap = new XElement("xQuantitiesMap");
			var value = new System.Text.StringBuilder();
			foreach (var p in QuantitiesMap)
			{
				// Keys enumerate in the same order as the pairs, so names and amounts line up by
				// position: {H2: 1.5, O2: 0.25} gives "H2;O2" and "1.5;0.25".
				value.Append(p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";");
			}
			// Drops the trailing ';'; with no amounts the builder stays empty.
			if (value.Length > 1)
				value.Length -= 1;

			xQuantitiesMap.Add(new[] {
				new XAttribute("Substance", GenericHelper.GetSequence(QuantitiesMap.Keys, ";")),
				new XAttribute("Amount", value)
			});

			result.Add(xQuantitiesMap);
			#endregion
			return result;
		}

		public bool SetDataByXml(XElement xElement, FileInfo file = null)
		{
			//Параметры
			double outTemperature = 0;
			// These start at 0 and are changed only through CommonUtil.TryParse; if the element is
			// not an EquilibriumResult, they are still assigned, which resets these properties to
			// 0.
			double outSumG = 0;
			double outSumGSpec = 0;
			double outPressure= 0;

			List<string> substanceNames = new List<string>();
			List<double> substanceAmounts = new List<double>();

			string name = xElement.Name.ToString();

			if (name == "EquilibriumResult")
			{
				#region Атрибуты элемента "EquilibriumResult"

				foreach (XAttribute attribute in xElement.Attributes())
				{
					name = attribute.Name.ToString();

					switch (name)
					{
						case "Temperature":
							CommonUtil.TryParse(attribute.Value, ref outTemperature);
							break;
						case "EnergGibbs":
							CommonUtil.TryParse(attribute.Value, ref outSumG);
							break;
						case "EnergGibbsSpec":
							CommonUtil.TryParse(attribute.Value, ref outSumGSpec);
							break;
						case "Pressure":
							CommonUtil.TryParse(attribute.Value, ref outPressure);
							break;
						case "IterCount":
							// The explicit XAttribute conversion throws on a value that is not an
							// integer.
							IterCount = (int)attribute;
							break;
						case "ExitCode":
							ExitCode = attribute.Value;
							break;
					}
				}
				#endregion

				foreach (XElement el in xElement.Elements("xQuantitiesMap"))
				{
					foreach (XAttribute attribute in el.Attributes())
					{
						name = attribute.Name.ToString();

						switch (name)
						{
							case "Substance":
								// Names must not contain ';', since that character separates them.
								string[] substances = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
								foreach (string substance in substances)
								{
									substanceNames.Add(substance);
								}
								break;
							case "Amount":
								string[] amounts = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
								foreach (string amount in amounts)
								{
									double value = 0;
									// Amounts that do not parse are dropped, so later amounts pair
									// with earlier names.
									if (CommonUtil.TryParse(amount, ref value))
									{
										substanceAmounts.Add(value);
									}
								}
								break;
						}
					}
				}
			}

			Temperature = outTemperature;
			EnergGibbs = outSumG;
			EnergGibbsSpec = outSumGSpec;
			Pressure = outPressure;

			// Names and amounts pair by index, so there must be at least as many amounts as names;
			// a name already in QuantitiesMap, including one from an earlier call, makes Add
			// throw.
			for (int i = 0; i < substanceNames.Count; i++)
			{
				QuantitiesMap.Add(substanceNames[i], substanceAmounts[i]);
			}

			return true;
		}
	}
}

/*
 * Lets the user pick an equilibrium calculation strategy from a combo box and edit that strategy's
 * options in a parameter viewer. Options edited under each strategy are kept in memory, so
 * switching back to a strategy shows the earlier edits rather than fresh defaults. Every selection
 * change writes the strategy and options into InputData through PrepareToEndWork. The page can
 * also save the selection and options to XML and load them back, and SetupConstractions can hide
 * the AlgLib choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TDModule.Equilibrium.Source.CalcStrategy;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Логика взаимодействия для CalcStrategyPropertiesPage.xaml
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public partial class CalcStrategyPropertiesPage : ITDPage<EquilibriumInputData>
    {
        // ReSharper disable once UnusedMember.Global
        public CalcStrategyPropertiesPage()
        {
            InitializeComponent();
        }

        public EquilibriumInputData InputData { get; set; }
        
        private CalcStrategyName _prevStrategy;
        /// <summary>
        /// Holds the options object last shown for each strategy; _prevStrategy starts as
        /// default(CalcStrategyName) and names the strategy whose options are currently in the
        /// viewer.
        /// </summary>
        private readonly Dictionary<CalcStrategyName, CalcMethodOptions> _memOptions
            = new Dictionary<CalcStrategyName, CalcMethodOptions>();

        private bool _allFunctionActive = true;

        public bool InitializePage()
        {
            ParameterViewer.WidthLimit = 800;

            GuiHelper.FillByEnum<CalcStrategyName>(CbCalcStrategyName, CalcStrategyName.LogMDM);
            PageIsInitialized = true;
            return true;
        }

        public bool PageIsInitialized { get; private set; }
        public bool DefineCustomScrolling { get; private set; }
        public bool LazyLoading { get; private set; }
        /// <summary>
        /// Never reports errors: it always returns true with an empty collector.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector)
        {
            errorCollector = new ErrorCollector();
            return true;
        }
        public bool IsChanged { get; private set; }
        public object In { get; set; }
        public object Out { get; private set; }
        // ReSharper disable once UnusedMember.Global
        public void PrepareToEndWork()
        {
            // Assumes a selected item whose Tag holds a CalcStrategyName and a non-null InputData;
            // otherwise the cast or assignment throws. The options become null if the viewer
            // source is not a CalcMethodOptions.
            var name = (CalcStrategyName)((FrameworkElement)CbCalcStrategyName.SelectedItem).Tag;
            InputData.CalcStrategyName = name;
            InputData.CalcMethodOptions = PViewer.Source as CalcMethodOptions;
        }

        private void CbCalcStrategyName_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var name = (CalcStrategyName) ((FrameworkElement) CbCalcStrategyName.SelectedItem).Tag;

            // The outgoing options are stored under the previous strategy before switching; a
            // stored null is treated below as if nothing were cached.
            _memOptions[_prevStrategy] = PViewer.Source as CalcMethodOptions;
            _prevStrategy = name;

            // If nothing usable is cached, only AlgLib and LogMDM get new default options; any
            // other strategy leaves the viewer source as it was.
            if (_memOptions.ContainsKey(name) && _memOptions[name] != null)
            {
                PViewer.Source = _memOptions[name];
            }
            else switch (name)
            {
                case CalcStrategyName.AlgLib:
                    PViewer.Source = new AlgLibCalcOptions("AlgLibCalcOptions");
                    break;
                case CalcStrategyName.LogMDM:
                    PViewer.Source = new LogCoordCalcOptions("LogMDMOptions"); 
                    break;
            }

            // Rebuilds the viewer, then copies the selection into InputData at once, so InputData
            // follows every change.
            PViewer.BuildContent();
            PrepareToEndWork();
        }

        public override System.Xml.Linq.XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var calcPropertiesPage = new System.Xml.Linq.XElement(nameof(CalcStrategyPropertiesPage));
            // The "Properties" element name must match the one SetDataByXml reads back.
            calcPropertiesPage.Add(new System.Xml.Linq.XAttribute(nameof(CalcStrategyName), CbCalcStrategyName.SelectedItem.GetTag()));
            calcPropertiesPage.Add(XmlHelper.SerializeToXml(PViewer.Source, "Properties"));

            return calcPropertiesPage;
        }

        public override bool SetDataByXml(System.Xml.Linq.XElement xElement, FileInfo file)
        {
            // Returns false without changing anything when the attribute is missing or is not a
            // valid strategy name.
            var xStrategyName = xElement.Attribute(nameof(CalcStrategyName));
            if (xStrategyName == null)
                return false;
            CalcStrategyName strategyName;
            if (!Enum.TryParse(xStrategyName.Value, out strategyName))
                return false;
            // Selecting the item raises SelectionChanged, which files the current options under
            // the old _prevStrategy and loads options for strategyName.
            CbCalcStrategyName.Select(strategyName);
            // Keeps _prevStrategy in step with the restored strategy, so the next switch stores
            // the loaded options under it.
            _prevStrategy = strategyName;

            var xProperties = xElement.Element("Properties");
            if (xProperties == null)
                return false;

            // The saved parameters are attached to the current viewer source, which is the options
            // object chosen by the selection above. If "Properties" is missing, the strategy has
            // already been switched even though the method returns false.
            var calcOptions = XmlHelper.ExtractSequence<Parameter>(xProperties, file, "Properties").ToList();
            ParameterHelper.AttachToCollection(PViewer, PViewer.Source as Group<Parameter>, calcOptions);

            PViewer.BuildContent();

            return true;
        }

        private void PViewer_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        internal void SetupConstractions(bool allFunctionActive)
        {
            // When not all functions are active, the AlgLib entry is removed from the combo box;
            // only ComboBoxItem entries are searched, and nothing happens if none matches.
            _allFunctionActive = allFunctionActive;
            if (!_allFunctionActive)
            {
                var item = 
                    CbCalcStrategyName.Items.OfType<ComboBoxItem>().FirstOrDefault(cbi => Equals(cbi.Tag, CalcStrategyName.AlgLib));
                if (item != null)
                    CbCalcStrategyName.Items.Remove(item);   
            }
        }
    }
}

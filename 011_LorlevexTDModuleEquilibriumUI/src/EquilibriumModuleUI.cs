/*
 * Registers the equilibrium module's interface with MEF: a four-page input wizard, a graphics
 * postprocessor and no standalone GUI. The host must call SetupConstractions first, because the
 * license result and the feature flag stored there decide whether the wizard is built at all and
 * whether restricted options stay visible on the compounds and strategy pages.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Markup;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy;
using Lorlevex.TeDy.Base;
using Lorlevex.TDModule.Equilibrium.UI.Properties;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TDModule.Equilibrium.Source;
using Lorlevex.TeDy.Math;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    [Export(@"EquilibriumModuleUI", typeof(ITDModuleGui))]
    [TDModuleMetaData(Header = "Calculation of equilibrium composition", 
        IconPath = @"Images/chem.png",
        SystemType = typeof(EquilibriumModuleUI))]
    public class EquilibriumModuleUI : ITDModuleGui
    {
        private bool _checkLicense;
        private bool _allFuncIsActive;

        IIxrivoUserControl ITDModuleGui.GetGui()
        {
            return null;
        }

        public ITDGuiPreprocessor<ITDInputData> GetGuiPreprocessor()
        {
            // Returns null until SetupConstractions has been called with a successful license
            // result, so the call order matters.
            if (!_checkLicense)
            {
                return null;
            }
            // Pages are registered in the order the user sees them: elements, compounds,
            // quantities and phases, then strategy settings.
            var viewManager = new ViewManager<EquilibriumInputData>();

            // page 1
            viewManager.RegisterPage(new MendeleevTablePage()
            {
                Label = Resources.ElementsChoosing
            });

            // page 2
            var listOfCompoundsPage = new ListOfCompoundsPage()
            {
                Label = Resources.FormationOfSubstancesList
            };
            listOfCompoundsPage.SetupConstractions(_allFuncIsActive);
            viewManager.RegisterPage(listOfCompoundsPage);

            // page 3
            viewManager.RegisterPage(new QuantitiesAndPhasesPage()
            {
                Label = Resources.QuantitativePhaseComposition
            });

            // page 4
            var calcStrategyPropertiesPage = new CalcStrategyPropertiesPage()
            {
                Label = Resources.DesignModelSettings
            };
            viewManager.RegisterPage(calcStrategyPropertiesPage);
            // Hides the AlgLib strategy when not all functions are active.
            calcStrategyPropertiesPage.SetupConstractions(_allFuncIsActive);

            return viewManager;
        }

        public ITDGuiPostprocessor GetGuiPostprocessor()
        {
            return new EquilibriumGraphics();
        }

        public void SetupConstractions(bool checkLicenceResult, bool allFunctionActive)
        {
            _checkLicense = checkLicenceResult;
            _allFuncIsActive = allFunctionActive;
        }

        /// <summary>
        /// It has a getter and no initializer, so it always returns false.
        /// </summary>
        public bool OverrideDefaultGui { get; }
    }
}

/*
 * Registers the equilibrium calculation as an ITDModule export with an optional UI import, and
 * creates its tasks.
 */
using System;
using System.ComponentModel.Composition;
using Lorlevex.TDModule.Equilibrium.Properties;
using Lorlevex.TeDy;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TDModule.Equilibrium
{
    [Export(typeof(ITDModule))]
    public class EquilibriumModule : CalcTDModule
	{
		private bool _checkLicense;
		private bool _allFuncIsActive;

		[ImportingConstructor]
        public EquilibriumModule([Import("EquilibriumModuleUI", AllowDefault = true)]
            Lazy<ITDModuleGui, ITDModuleMetaData> moduleGui)
            : base(moduleGui)
        {
            Label = Resources.EquilibriumToolTip;
        }

        protected override ITDModuleTask<ITDInputData, ITDOutputData> DerivedCreateTDModuleTask(string id, string label)
        {
            // Only the default label is replaced, and only under an en-US UI culture; custom
            // labels pass through unchanged.
            if (label == Label && System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "en-US")
            {
                label = "Calculation of equilibrium composition";
            }
            return new EquilibriumTDTask(id, label);
        }

	    protected override void DerivedSetupConstractions(bool checkLicenceResult, bool allFunctionActive)
	    {
			_checkLicense = checkLicenceResult;
			_allFuncIsActive = allFunctionActive;
			// The all-functions flag is passed on to CompoundEx; the license flag is only stored.
			CompoundEx.SetupConstractions(_allFuncIsActive);
	    }
    }
}

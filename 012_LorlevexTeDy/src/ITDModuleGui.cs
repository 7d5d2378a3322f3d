/*
 * Describes a module's GUI part: its control, GUI pre- and postprocessors, a setup call taking
 * licence and all-function flags, and an override flag.
 */
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TeDy
{
  public interface ITDModuleGui
  {
    IIxrivoUserControl GetGui();

    ITDGuiPreprocessor<ITDInputData> GetGuiPreprocessor();

    ITDGuiPostprocessor GetGuiPostprocessor();

    void SetupConstractions(bool checkLicenceResult, bool allFunctionActive);
    
    bool OverrideDefaultGui { get; }
  }
}

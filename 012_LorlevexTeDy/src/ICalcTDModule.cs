/*
 * Extends the module contract with calculation: an implementer creates task objects, supplies GUI
 * pre- and postprocessors and exposes a collection of task variants.
 */
using System.Collections.ObjectModel;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TeDy
{
  public interface ICalcTDModule : ITDModule
  {
    ITDModuleTask<ITDInputData, ITDOutputData> CreateTDModuleTask(string id = null, string label = null);

    ITDGuiPreprocessor<ITDInputData> GetGuiPreprocessor();

    ITDGuiPostprocessor GetGuiPostprocessor();

    ObservableCollection<VariantTDTask> Variants { get; }
  }
}

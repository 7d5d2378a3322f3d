/*
 * Contract for every module TeDy composes through MEF: an identity, a configuration with
 * initialization, a GUI and GUI metadata.
 */
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy
{
  public interface ITDModule : IId
  {
    IIxrivoUserControl GetGui();

    TDModuleConfig Config { get; }

    bool Initialize(TDModuleConfig config);

    void SetupConstractions();

    ITDModuleMetaData GetGuiMetaData();
  }
}

/*
 * Header, icon path and type that a module reports as GUI metadata.
 */
using System;

namespace Lorlevex.TeDy
{
  public interface ITDModuleMetaData
  {
    string Header { get; }

    string IconPath { get; }

    Type SystemType { get; }
  }
}

/*
 * Locates decay2.dll, first in the given directory and otherwise by walking up the parent
 * directories to find a "Studio" subdirectory and probing fixed paths beneath it. A missing start
 * directory gives an empty string. When probes fail, the last probed path is returned even though
 * it does not exist.
 */
using System.IO;
namespace Lorlevex.Ixrivo.Framework.Base
{
  public static class PathManager
  {
    private const string Decay2Path = @"system\dll\decay2.dll";

    public static string GetDecay2Path(string currentDirPath)
    {
      var lCurrentDir = new DirectoryInfo(currentDirPath);
      if (!lCurrentDir.Exists)
      {
        return string.Empty;
      }
      var lDecay2Path = string.Empty;
      var lDecayFiles = lCurrentDir.GetFiles("decay2.dll");
      if (lDecayFiles.Length > 0)
      {
        return lDecayFiles[0].FullName;
      }
      var lDir = lCurrentDir;
      while (lDir != null)
      {
        var lStudioLibDirs = lDir.GetDirectories("Studio");
        if (lStudioLibDirs.Length > 0)
        {
          var lStudioLibDir = lStudioLibDirs[0];

          var lParent = lStudioLibDir.Parent;
          // True when the current directory is itself named Studio, meaning a Studio\Studio
          // nesting.
          if (lParent?.Name == "Studio")
          {
            lDecay2Path = lStudioLibDir.FullName + @"\system\dll\decay2.dll";
            if (File.Exists(lDecay2Path))
            {
              break;
            }
          }
          lDecay2Path = lStudioLibDir.FullName + @"\Studio\bin\Release\system\dll\decay2.dll";
          if (File.Exists(lDecay2Path))
          {
            break;
          }
        }
        lDir = lDir.Parent;
      }
      return lDecay2Path;
    }
  }
}

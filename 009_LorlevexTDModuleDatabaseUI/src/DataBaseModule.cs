/*
 * MEF exports this as an ITDModule with a lazily built database UI and a fixed label.
 */
using System.ComponentModel.Composition;
using Lorlevex.TeDy;
using Lorlevex.TeDy.Database;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using System.ComponentModel.Composition.Hosting;
using Lorlevex.TeDy.Base.UI;

namespace Lorlevex.TDModule.Database.UI
{
    [Export(typeof(ITDModule))]
    public class DataBaseModule:TDModuleBase
    {
        /// <summary>
        /// DatabaseModuleUI is created only when the Lazy value is first read, and the Lazy's
        /// metadata is null.
        /// </summary>
        public DataBaseModule()
            : base(new System.Lazy<ITDModuleGui, ITDModuleMetaData>(() => new DatabaseModuleUI(), null))
        {
            Label = "База данных";
        }
    }
}

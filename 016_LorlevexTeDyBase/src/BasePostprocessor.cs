using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Постпроцессор: из результата расчета формирует выходные параметры
    /// </summary>
    public abstract class BasePostprocessor
    {
        protected BasePostprocessor()
        {
            OutputParameters = new Group<Parameter>("OutputParameters");
        }

        /// <summary>
        /// Выходные параметры последней обработки
        /// </summary>
        public Group<Parameter> OutputParameters { get; private set; }

        public abstract bool Initialize(IEnumerable<Parameter> parameters = null);

        /// <summary>
        /// Обработка результата. Каждая обработка начинает новую группу выходных параметров,
        /// поэтому группа, отданная по предыдущему расчету, не меняется.
        /// </summary>
        public bool Process(ITDOutputData outputData)
        {
            OutputParameters = new Group<Parameter>("OutputParameters");
            return DerivedProcess(outputData);
        }

        protected abstract bool DerivedProcess(ITDOutputData outputData);
    }
}

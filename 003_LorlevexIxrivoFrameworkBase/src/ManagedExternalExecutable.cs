/*
 * Extends an external executable with typed input and output item collections: callers pass input
 * items to PrepareInputData, while only subclasses can set OutputDataItems.
 */
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base
{
    public abstract class ManagedExternalExecutable<TIn, TOut> : UnmanagedExternalExecutable
    {
        protected ManagedExternalExecutable(string id, string label) : base(id, label) { }

        #region 属性

        public IEnumerable<TIn> InputDataItems { get; set; }

        public IEnumerable<TOut> OutputDataItems { get; protected set; }

        #endregion

        /// <summary>
        /// 准备输入数据
        /// </summary>
        public virtual bool PrepareInputData(IEnumerable<Group<Parameter>> inputParameterGroups = null, IEnumerable<TIn> inputDataItems = null)
        {
            // Returns false if preparing the parameter groups fails.
            if (!base.PrepareInputData(inputParameterGroups))
                return false;
            // Stored only after base preparation succeeds, so a failed call keeps the previous
            // items; passing null clears them.
            this.InputDataItems = inputDataItems;
            return true;
        }

        /// <summary>
        /// 获取输出参数
        /// </summary>
        protected override bool GetOutputData()
        {
            // Defers entirely to the base step and leaves OutputDataItems untouched.
            return base.GetOutputData();
        }

    }

}

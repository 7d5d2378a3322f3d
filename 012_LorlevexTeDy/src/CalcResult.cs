using System.Collections.Generic;

using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy
{
    /// <summary>
    /// Результат вычислений
    /// </summary>
    public class CalcResult
    {
        /// <summary>
        /// Name of the service parameter that carries error details in ErrorInfo; both error paths
        /// below create it under this id.
        /// </summary>
        public const string ErrorParameterName = "@TedyCalcError";

        /// <summary>
        /// Неудачный результат без параметров. Поэтому просто инстанс.
        /// </summary>
        public static CalcResult FalseResult = new CalcResult(false, null);

        /// <summary>
        /// Builds a failed result with no output parameters. With both arguments null or empty
        /// ErrorInfo stays null, the same state as FalseResult.
        /// </summary>
        public static CalcResult CreateFalseResult(string errorText = null, string description = null)
        {
            PScalar<string> errorInfo = null;                               //если остались null, то не удалась ни ошибка, ни описание
            if (!string.IsNullOrEmpty(errorText))                           //первый приоретет ошибка
            {
                errorInfo = new PScalar<string>(ErrorParameterName, errorText) { Category = ParameterCategory.Service };
            }
            if (!string.IsNullOrEmpty(description))
            {
                if (errorInfo == null)                                      //если вариант с ощибкой не удался, то ошибка - описание
                {
                    // With only a description, the label "Ошибка" stands in for the error text and
                    // the description becomes the value.
                    errorInfo = new PScalar<string>(ErrorParameterName, "Ошибка") { Value=description, Category = ParameterCategory.Service };
                }
                else//не null, если до этого был уже текст ошибки
                {
                    // With both arguments, the error text stays the parameter's label and the
                    // description overwrites its value.
                    errorInfo.Value = description;
                }
            }
            // Parameters is null, so a failed result never carries output parameters.
            return new CalcResult(false, null) { ErrorInfo = errorInfo };
        }

        public CalcResult(bool result, ICollection<Parameter> parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        /// <summary>
        /// Если false, то и коллекция параметров всегда должна быть null или Count==0.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Выходные параметры
        /// </summary>
        public ICollection<Parameter> Parameters { get; private set; }

        public PScalar<string> ErrorInfo { get; private set; }
    }
}

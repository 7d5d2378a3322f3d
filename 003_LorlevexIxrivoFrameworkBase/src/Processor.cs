using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Реализует один блок логики. Включает в себя условия, при выполнении которых
    /// запускаются проставленные на узле функции.
    /// </summary>
    /// <typeparam name="T">Объект, по параметрам которого выполняется проверка условий</typeparam>
    public class Processor<T> : Element where T : Composite<T>
    {
        /// <summary>
        /// Стратегия процессора
        /// </summary>
        public string Strategy { get; private set; }

        /// <summary>
        /// Создает объект - процессор.
        /// </summary>
        /// <param name="id">Идентификатор процессора</param>
        /// <param name="label">Подпись процессора</param>
        public Processor(string id = null, string label = null) : base(id, label)
        {
        }

        /// <summary>
        /// Условия, по которым производится выбор выполняемых функций
        /// </summary>
        public readonly Group<Condition<T>> Conditions = new Group<Condition<T>>("Conditions", "Условия");

        /// <summary>
        /// Список локальных функций
        /// </summary>
        public readonly Group<LocalFunction> Functions = new Group<LocalFunction>("Functions", "Функции на узле");

        /// <summary>
        /// Родительский объект. Будет равен Null, если процессор привязан к гиперкубу.
        /// </summary>
        public Composite<T> Owner { get; internal set; }

        /// <summary>
        /// Выполняет обработку объекта в соответствии с логикой контекста.
        /// </summary>
        /// <param name="composite"></param>
        public void Process(T composite)
        {
            OnLogMessage(LogLevel.Debug, string.Format("Запуск процессора {0}", Id), LogDomain.Logic);  
            // Indent is restored only on normal exit; an exception from a condition or function
            // leaves it raised.
            LogManager.LogIndentLevel++;
            // Functions run once when at least one condition holds, however many conditions
            // are true.
            foreach (var condition in Conditions)
            {
                if (!condition.IsTrueFor(composite)) 
                    continue;
                foreach (var function in Functions)   
                    function.Calculate();
                break;
            }
            LogManager.LogIndentLevel--;
        }
    }
}

using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Base.UI
{
    /// <summary>
    /// Страница мастера ввода данных (<see cref="ViewManager{T}"/>). Данные передаются по цепочке:
    /// <see cref="Out"/> страницы становится <see cref="In"/> следующей.
    /// </summary>
    /// <typeparam name="T">Тип входных данных задачи</typeparam>
    public interface ITDPage<T> : IIxrivoUserControl, IElement where T : ITDInputData
    {
        /// <summary>
        /// Получает или задает входные данные задачи, общие для всех страниц.
        /// </summary>
        T InputData { get; set; }

        /// <summary>
        /// Выполняет первоначальную инициализацию страницы.
        /// </summary>
        bool InitializePage();

        /// <summary>
        /// Признак того, что страница была инициализирована (<see cref="InitializePage"/>).
        /// </summary>
        bool PageIsInitialized { get; }

        /// <summary>
        /// true - страница сама определяет прокрутку своего содержимого, иначе она показывается в области прокрутки.
        /// </summary>
        bool DefineCustomScrolling { get; }

        /// <summary>
        /// true - страница инициализируется при первом переходе на нее, иначе - при построении мастера.
        /// </summary>
        bool LazyLoading { get; }

        /// <summary>
        /// Выполняет проверку данных страницы; найденные ошибки собираются в <paramref name="errorCollector"/>.
        /// </summary>
        bool Validate(out ErrorCollector errorCollector);

        /// <summary>
        /// Признак того, что данные на странице были изменены.
        /// </summary>
        bool IsChanged { get; }

        /// <summary>
        /// Входные данные страницы (выходные данные предыдущей страницы).
        /// </summary>
        object In { get; set; }

        /// <summary>
        /// Выходные данные страницы.
        /// </summary>
        object Out { get; }

        /// <summary>
        /// Выполняет завершающие преобразования перед уходом со страницы (заполняет <see cref="Out"/> и входные данные задачи).
        /// </summary>
        void PrepareToEndWork();
    }
}

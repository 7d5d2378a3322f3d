using System.ComponentModel.Composition;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TDModule.Database.UI
{
    /// <summary>
    ///     Класс-реализация контракта. Содержит методы при открытии основного окна данного модуля
    /// </summary>
    [Export(typeof(ITDModuleGui))]
    public class DatabaseModuleUI : ITDModuleGui
    {
        /// <summary>
        ///     Активация доступных функций данного мобуля
        /// </summary>
        private bool _allFunctionActive;

        /// <summary>
        ///     Загрузка основного элемента элемента окна, которое открывает данный модуль
        /// </summary>
        /// <returns>
        ///     Возвращает основной элемент окна модуля, который необходимо отобразить при открытии данного модуля
        /// </returns>
        public IIxrivoUserControl GetGui()
        {
            var mainElement = new DatabaseMainControl();
            // SetupConstractions must run on the module before GetGui. The flag is read once, when
            // the control is created.
            mainElement.SetupConstractions(this._allFunctionActive);
            return mainElement;
        }

        ITDGuiPreprocessor<ITDInputData> ITDModuleGui.GetGuiPreprocessor()
        {
            return null;
        }

        ITDGuiPostprocessor ITDModuleGui.GetGuiPostprocessor()
        {
            return null;
        }

        /// <summary>
        ///     Создаёт метод для активации доступных опций в соответствии с лицензией
        /// </summary>
        /// <param name="checkLicenceResult">Параметр отвечающий за способ загрузки программы</param>
        /// <param name="allFunctionActive">Переменная активирующая компоненты программы</param>
        public void SetupConstractions(bool checkLicenceResult, bool allFunctionActive)
        {
            // If the licence check fails, the flag keeps its previous value (false by default), so
            // export stays disabled.
            if (checkLicenceResult)
            {
                this._allFunctionActive = allFunctionActive;
            }
        }

        public bool OverrideDefaultGui { get; }
    }
}

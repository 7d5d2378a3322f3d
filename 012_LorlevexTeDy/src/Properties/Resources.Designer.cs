namespace Lorlevex.TeDy.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан генератором StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lorlevex.TeDy.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка конфигурации модулей..
        /// </summary>
        internal static string TDCLogMessage {
            get {
                return ResourceManager.GetString("TDCLogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В контроллере метода уже есть настроенный метод.
        /// </summary>
        internal static string TDLogError1 {
            get {
                return ResourceManager.GetString("TDLogError1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предобработка завершилась с ошибкой для модуля {0} (при использовании {1})..
        /// </summary>
        internal static string TDLogError10 {
            get {
                return ResourceManager.GetString("TDLogError10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Постобработка завершилась с ошибкой для модуля {0} (при использовании {1}) #1..
        /// </summary>
        internal static string TDLogError11 {
            get {
                return ResourceManager.GetString("TDLogError11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Валидация данных завершилась с ошибкой для модуля {0} (при использовании {1}).
        /// </summary>
        internal static string TDLogError12 {
            get {
                return ResourceManager.GetString("TDLogError12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при задании входных данных для модуля {0}..
        /// </summary>
        internal static string TDLogError13 {
            get {
                return ResourceManager.GetString("TDLogError13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при расчете для модуля {0}..
        /// </summary>
        internal static string TDLogError14 {
            get {
                return ResourceManager.GetString("TDLogError14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Постобработка завершилась с ошибкой для модуля {0} (при использовании {1}) #2..
        /// </summary>
        internal static string TDLogError15 {
            get {
                return ResourceManager.GetString("TDLogError15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настроечный файл не обнаружен {0}..
        /// </summary>
        internal static string TDLogError2 {
            get {
                return ResourceManager.GetString("TDLogError2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при инициализации настроек ТД..
        /// </summary>
        internal static string TDLogError3 {
            get {
                return ResourceManager.GetString("TDLogError3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось загрузить сборки с модулями..
        /// </summary>
        internal static string TDLogError4 {
            get {
                return ResourceManager.GetString("TDLogError4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при инициализации базы данных: .
        /// </summary>
        internal static string TDLogError5 {
            get {
                return ResourceManager.GetString("TDLogError5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При создании класса для препроцессора с именем .
        /// </summary>
        internal static string TDLogError6 {
            get {
                return ResourceManager.GetString("TDLogError6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При создании класса для постпроцессора с именем .
        /// </summary>
        internal static string TDLogError7 {
            get {
                return ResourceManager.GetString("TDLogError7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось создать препроцессор для модуля с идентификациатором {0} (проверьте задание имени препроцезссора {1}).
        /// </summary>
        internal static string TDLogError8 {
            get {
                return ResourceManager.GetString("TDLogError8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось создать постпроцессор для модуля с идентификациатором {0} (проверьте задание имени постпроцезссора {1}).
        /// </summary>
        internal static string TDLogError9 {
            get {
                return ResourceManager.GetString("TDLogError9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск расчетов ТД....
        /// </summary>
        internal static string TDLogMessage1 {
            get {
                return ResourceManager.GetString("TDLogMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось задать параметры препроцессора.
        /// </summary>
        internal static string TDLogMessage10 {
            get {
                return ResourceManager.GetString("TDLogMessage10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось задать параметры постпроцессора.
        /// </summary>
        internal static string TDLogMessage11 {
            get {
                return ResourceManager.GetString("TDLogMessage11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при валидации данных.
        /// </summary>
        internal static string TDLogMessage12 {
            get {
                return ResourceManager.GetString("TDLogMessage12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при задании входных данных для модуля.
        /// </summary>
        internal static string TDLogMessage13 {
            get {
                return ResourceManager.GetString("TDLogMessage13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при расчете для модуля.
        /// </summary>
        internal static string TDLogMessage14 {
            get {
                return ResourceManager.GetString("TDLogMessage14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка постпроцессинга.
        /// </summary>
        internal static string TDLogMessage15 {
            get {
                return ResourceManager.GetString("TDLogMessage15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка наличия доступной лицензии завершилась успешно. .
        /// </summary>
        internal static string TDLogMessage2 {
            get {
                return ResourceManager.GetString("TDLogMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнить автоматическое закрытие приложения.
        /// </summary>
        internal static string TDLogMessage3 {
            get {
                return ResourceManager.GetString("TDLogMessage3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчеты запущены..
        /// </summary>
        internal static string TDLogMessage4 {
            get {
                return ResourceManager.GetString("TDLogMessage4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация расчета ТД....
        /// </summary>
        internal static string TDLogMessage5 {
            get {
                return ResourceManager.GetString("TDLogMessage5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка модулей программы из папки {0}.
        /// </summary>
        internal static string TDLogMessage6 {
            get {
                return ResourceManager.GetString("TDLogMessage6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кол-во графических модулей {0}.
        /// </summary>
        internal static string TDLogMessage7 {
            get {
                return ResourceManager.GetString("TDLogMessage7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль с идентификатором {0} не содержит расчетного компонента (не наследует {CalcModule).
        /// </summary>
        internal static string TDLogMessage8 {
            get {
                return ResourceManager.GetString("TDLogMessage8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль с идентификатором {0} не содержит реализации интерфейса {ICalcTDModule).
        /// </summary>
        internal static string TDLogMessage9 {
            get {
                return ResourceManager.GetString("TDLogMessage9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при сохранении настроек {0}..
        /// </summary>
        internal static string TDMCLogMessage {
            get {
                return ResourceManager.GetString("TDMCLogMessage", resourceCulture);
            }
        }
    }
}

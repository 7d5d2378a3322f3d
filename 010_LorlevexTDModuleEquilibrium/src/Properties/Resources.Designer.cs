namespace Lorlevex.TDModule.Equilibrium.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или заново постройте свой проект VS.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lorlevex.TDModule.Equilibrium.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Метод задания коэффициента А..
        /// </summary>
        internal static string AFactor {
            get {
                return ResourceManager.GetString("AFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание понижена размерность системы..
        /// </summary>
        internal static string AttentionSystemMessage {
            get {
                return ResourceManager.GetString("AttentionSystemMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод задания коэффициента B..
        /// </summary>
        internal static string BFactor {
            get {
                return ResourceManager.GetString("BFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг дифференциирования..
        /// </summary>
        internal static string DifferencingStep {
            get {
                return ResourceManager.GetString("DifferencingStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ef.
        /// </summary>
        internal static string Epsf {
            get {
                return ResourceManager.GetString("Epsf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Точность метода общей минимизации функции (LBFGS).
        /// </summary>
        internal static string EpsfDescription {
            get {
                return ResourceManager.GetString("EpsfDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Епsg.
        /// </summary>
        internal static string Epsg {
            get {
                return ResourceManager.GetString("Epsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Определяет точность метода общей минимизации функции (LBFGS)..
        /// </summary>
        internal static string EpsgDescription {
            get {
                return ResourceManager.GetString("EpsgDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ei.
        /// </summary>
        internal static string Epsi {
            get {
                return ResourceManager.GetString("Epsi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Точность решения СЛУ методом Холецкого..
        /// </summary>
        internal static string EpsiDescription {
            get {
                return ResourceManager.GetString("EpsiDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Еo.
        /// </summary>
        internal static string Epso {
            get {
                return ResourceManager.GetString("Epso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Методу определения коэффициента алгоритма ОДМ для определения fmin(k) и выбора оптимального метода покоординатного спуска..
        /// </summary>
        internal static string EpsoDescription {
            get {
                return ResourceManager.GetString("EpsoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Еx.
        /// </summary>
        internal static string Epsx {
            get {
                return ResourceManager.GetString("Epsx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Определяет точность минимизации на k-м шаге по изменению точки..
        /// </summary>
        internal static string EpsxDescription {
            get {
                return ResourceManager.GetString("EpsxDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтобы установить моделирование химических процессов, следует перейти на вазу "Формулировка задачи" и отметить "Равновесие при заданных (в том числе ударно-волновых) параметрах процесса"..
        /// </summary>
        internal static string EquilibriumToolTip {
            get {
                return ResourceManager.GetString("EquilibriumToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неદорудимое приближение.
        /// </summary>
        internal static string ErrorMessage1 {
            get {
                return ResourceManager.GetString("ErrorMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в задании компонент вещества в веществе..
        /// </summary>
        internal static string ErrorMessage2 {
            get {
                return ResourceManager.GetString("ErrorMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг дифференцирования не может принимать значение равное 0..
        /// </summary>
        internal static string ErrorMessage3 {
            get {
                return ResourceManager.GetString("ErrorMessage3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное количество итераций достигнуто. В системе нет устойчивого решения..
        /// </summary>
        internal static string ExceptionMessage1 {
            get {
                return ResourceManager.GetString("ExceptionMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное количество итераций достигнуто. Попробуйте изменить начальное приближение..
        /// </summary>
        internal static string ExceptionMessage2 {
            get {
                return ResourceManager.GetString("ExceptionMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Решение не обнаружено, попробуйте изменить начальное приближение..
        /// </summary>
        internal static string ExceptionMessage3 {
            get {
                return ResourceManager.GetString("ExceptionMessage3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ex(k)/ε(x).
        /// </summary>
        internal static string ExFactor {
            get {
                return ResourceManager.GetString("ExFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ey(k)/eps(F).
        /// </summary>
        internal static string EyfFactor {
            get {
                return ResourceManager.GetString("EyfFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ey(k+1)/ε(y).
        /// </summary>
        internal static string EylFactor {
            get {
                return ResourceManager.GetString("EylFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод задания коэффициента G..
        /// </summary>
        internal static string GFactor {
            get {
                return ResourceManager.GetString("GFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ka.
        /// </summary>
        internal static string KaFactor {
            get {
                return ResourceManager.GetString("KaFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Kb.
        /// </summary>
        internal static string KbFactor {
            get {
                return ResourceManager.GetString("KbFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырожденная матрица системы дифференциальных уравнений..
        /// </summary>
        internal static string MatrixSystemMessage {
            get {
                return ResourceManager.GetString("MatrixSystemMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MaxIter.
        /// </summary>
        internal static string MaxIterCount {
            get {
                return ResourceManager.GetString("MaxIterCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В системе отсутствуют превращения, при которых выполняется условия ΔG0(T,P)&lt;0, ΔH0(T,P)&lt;0,  ΔS0(T,P)&lt;0. Моделирование процесса не представляется возможным..
        /// </summary>
        internal static string NoReactionSystemMessage {
            get {
                return ResourceManager.GetString("NoReactionSystemMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Nt.
        /// </summary>
        internal static string Npoints {
            get {
                return ResourceManager.GetString("Npoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод задания коэффициента Т..
        /// </summary>
        internal static string TFactor {
            get {
                return ResourceManager.GetString("TFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Suigma.
        /// </summary>
        internal static string Threshold {
            get {
                return ResourceManager.GetString("Threshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Этот параметр отвечает за порог начала отбрасывания. Это значит, что в случае, когда в системе, концентрация какого либо вещества равна 0.00(исходное вещество не участвует в химической реакции), то при выставленном параметре потоков, можно указать порог немного выше чем 0.00 и тогда вещества отбрасываются из-за этого параметра..
        /// </summary>
        internal static string ThresholdDescription {
            get {
                return ResourceManager.GetString("ThresholdDescription", resourceCulture);
            }
        }
    }
}

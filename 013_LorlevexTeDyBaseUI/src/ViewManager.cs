using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Base.UI
{
    /// <summary>
    /// Мастер ввода данных: страницы <see cref="ITDPage{T}"/> проходятся по порядку кнопками "Назад"/"Далее".
    /// Является GUI-препроцессором задачи: страницы заполняют ее входные данные, состояние страниц сохраняется в варианте.
    /// </summary>
    /// <typeparam name="T">Тип входных данных задачи</typeparam>
    public class ViewManager<T> : BaseViewManager, ITDGuiPreprocessor<T> where T : class, ITDInputData, new()
    {
        private readonly List<ITDPage<T>> _pages = new List<ITDPage<T>>();
        // Страницы, содержимое которых построено по входу предыдущей страницы или восстановлено из варианта
        private readonly HashSet<ITDPage<T>> _builtPages = new HashSet<ITDPage<T>>();
        private readonly Dictionary<ITDPage<T>, UIElement> _views = new Dictionary<ITDPage<T>, UIElement>();
        private T _inputData = new T();
        private int _current;

        public ViewManager()
        {
            PrevButton.Content = Properties.Resources.VMPrev;
            NextButton.Content = Properties.Resources.VMNext;
            PrevButton.Click += (sender, args) => ShowPage(_current - 1);
            NextButton.Click += (sender, args) => GoNext();
        }

        /// <summary>
        /// Добавляет страницу в конец мастера.
        /// </summary>
        public void RegisterPage(ITDPage<T> page)
        {
            page.InputData = _inputData;
            // Страница готова сразу после регистрации (модуль ограничивает её содержимое по лицензии после RegisterPage)
            if (!page.LazyLoading && !page.PageIsInitialized) page.InitializePage();
            _pages.Add(page);
        }

        /// <summary>
        /// Страницы инициализируются (кроме страниц с ленивой загрузкой) и сбрасываются; показывается первая страница.
        /// </summary>
        protected override bool DerivedBuildContent()
        {
            if (_pages.Count == 0) return false;
            foreach (var page in _pages)
            {
                if (!page.LazyLoading && !page.PageIsInitialized) page.InitializePage();
                page.ResetToDefaults();
            }
            _builtPages.Clear();
            NavGrid.Children.Clear();
            NavGrid.ColumnDefinitions.Clear();
            for (int i = 0; i < _pages.Count; i++)
            {
                NavGrid.ColumnDefinitions.Add(new ColumnDefinition());
                var label = new TextBlock { Text = string.Format("{0}. {1}", i + 1, _pages[i].Label), Margin = new Thickness(4) };
                Grid.SetColumn(label, i);
                NavGrid.Children.Add(label);
            }
            if (!_pages[0].PageIsInitialized) _pages[0].InitializePage();
            var result = _pages[0].BuildContent();
            _builtPages.Add(_pages[0]);
            ShowPage(0);
            return result;
        }

        /// <summary>
        /// Переход на следующую страницу после проверки текущей. Следующая страница строится заново,
        /// если она еще не построена или данные текущей страницы изменились.
        /// </summary>
        private void GoNext()
        {
            if (_current + 1 >= _pages.Count) return;
            var page = _pages[_current];
            ErrorCollector errorCollector;
            if (!page.Validate(out errorCollector))
            {
                MessageBox.Show(errorCollector.ToString(), page.Label, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            page.PrepareToEndWork();
            var next = _pages[_current + 1];
            next.In = page.Out;
            if (!next.PageIsInitialized) next.InitializePage();
            if (!_builtPages.Contains(next) || page.IsChanged)
            {
                // Страница строится заново по новому входу: прежнее содержимое (например, список веществ) сбрасывается
                next.ResetToDefaults();
                next.BuildContent();
                _builtPages.Add(next);
            }
            ShowPage(_current + 1);
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= _pages.Count) return;
            _current = index;
            var page = _pages[index];
            UIElement view;
            if (!_views.TryGetValue(page, out view))
            {
                view = page.DefineCustomScrolling
                    ? (UIElement)page
                    : new ScrollViewer
                        {
                            Content = page,
                            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                        };
                _views[page] = view;
            }
            ViewRegion.Children.Clear();
            ViewRegion.Children.Add(view);
            for (int i = 0; i < NavGrid.Children.Count; i++)
            {
                ((TextBlock)NavGrid.Children[i]).FontWeight = i == index ? FontWeights.Bold : FontWeights.Normal;
            }
            PrevButton.IsEnabled = index > 0;
            NextButton.IsEnabled = index < _pages.Count - 1;
        }

        #region ITDGuiPreprocessor

        public bool Initialize(IEnumerable<Parameter> parameters)
        {
            this.AttachToCollection(Parameters, parameters);
            return true;
        }

        /// <summary>
        /// Проверяет страницы по порядку; каждая прошедшая проверку страница завершает работу
        /// (<see cref="ITDPage{T}.PrepareToEndWork"/>), так что входные данные задачи заполнены.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector)
        {
            errorCollector = new ErrorCollector();
            foreach (var page in _pages)
            {
                ErrorCollector pageErrors = null;
                if (!page.PageIsInitialized || !page.Validate(out pageErrors))
                {
                    errorCollector.Add(page.Label);
                    if (pageErrors != null) errorCollector.Add(pageErrors.ToString());
                    return false;
                }
                page.PrepareToEndWork();
            }
            return true;
        }

        public T Transform()
        {
            return _inputData;
        }

        public bool Bind(ITDInputData inputData)
        {
            var data = inputData as T;
            if (data == null) return false;
            _inputData = data;
            foreach (var page in _pages)
            {
                page.InputData = data;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Состояние страниц по порядку.
        /// </summary>
        public override XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            return new XElement("ViewManager", _pages.Select(p => p.SerializeToXml(options, fileInfo)));
        }

        /// <summary>
        /// Восстанавливает состояние страниц (по порядку) и показывает первую страницу.
        /// </summary>
        public override bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            var xPages = xElement.Elements().ToList();
            var result = true;
            for (int i = 0; i < _pages.Count && i < xPages.Count; i++)
            {
                var page = _pages[i];
                if (!page.PageIsInitialized) page.InitializePage();
                result &= page.SetDataByXml(xPages[i], file);
                _builtPages.Add(page);
            }
            ShowPage(0);
            return result;
        }
    }
}

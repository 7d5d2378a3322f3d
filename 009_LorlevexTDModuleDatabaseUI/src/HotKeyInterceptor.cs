using System;
using System.Windows;
using System.Windows.Input;

namespace Lorlevex.TDModule.Database.UI
{
    /// <summary>
    /// Перехватчик сочетания клавиш в окне: при нажатии сочетания поднимает <see cref="HotKeyPressed"/>
    /// и не пропускает нажатие дальше.
    /// </summary>
    public class HotKeyInterceptor : IDisposable
    {
        private readonly Key _key;
        private readonly ModifierKeys _modifiers;
        private Window _window;

        /// <summary>
        /// Создаёт перехватчик сочетания <paramref name="modifiers"/> + <paramref name="key"/>.
        /// </summary>
        /// <param name="key">Клавиша</param>
        /// <param name="modifiers">Клавиши-модификаторы</param>
        public HotKeyInterceptor(System.Windows.Forms.Keys key, ModifierKeys modifiers)
        {
            _key = KeyInterop.KeyFromVirtualKey((int)key);
            _modifiers = modifiers;
        }

        /// <summary>
        /// Нажато сочетание клавиш.
        /// </summary>
        public event Action<HotKeyInterceptor> HotKeyPressed;

        /// <summary>
        /// Начинает перехват в окне <paramref name="window"/> (повторный вызов ничего не меняет).
        /// </summary>
        public void Initialize(Window window)
        {
            if (_window != null)
            {
                return;
            }
            _window = window;
            _window.PreviewKeyDown += WindowPreviewKeyDown;
        }

        private void WindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == _key && Keyboard.Modifiers == _modifiers)
            {
                e.Handled = true;
                HotKeyPressed?.Invoke(this);
            }
        }

        /// <summary>
        /// Прекращает перехват.
        /// </summary>
        public void Dispose()
        {
            if (_window != null)
            {
                _window.PreviewKeyDown -= WindowPreviewKeyDown;
                _window = null;
            }
        }
    }
}

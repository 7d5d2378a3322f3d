using System;
using System.Windows;
using System.Windows.Input;

namespace Lorlevex.TeDy.Base.UI
{
    /// <summary>
    /// Перехватчик сочетания клавиш в окне: нажатие не передается дальше, вместо этого вызывается <see cref="HotKeyPressed"/>.
    /// </summary>
    public class HotKeyInterceptor : IDisposable
    {
        private readonly Key _key;
        private readonly ModifierKeys _modifiers;
        private Window _window;

        /// <param name="key">Клавиша (код виртуальной клавиши Windows Forms)</param>
        /// <param name="modifiers">Модификаторы (Ctrl, Alt, Shift)</param>
        public HotKeyInterceptor(System.Windows.Forms.Keys key, ModifierKeys modifiers)
        {
            _key = KeyInterop.KeyFromVirtualKey((int)key);
            _modifiers = modifiers;
        }

        /// <summary>
        /// Нажато перехватываемое сочетание клавиш.
        /// </summary>
        public event Action<HotKeyInterceptor> HotKeyPressed;

        /// <summary>
        /// Начинает перехват в окне <paramref name="window"/> (перехват в прежнем окне прекращается).
        /// </summary>
        public void Initialize(Window window)
        {
            Dispose();
            _window = window;
            _window.PreviewKeyDown += WindowPreviewKeyDown;
        }

        private void WindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key != _key || Keyboard.Modifiers != _modifiers) return;
            e.Handled = true;
            HotKeyPressed?.Invoke(this);
        }

        /// <summary>
        /// Прекращает перехват.
        /// </summary>
        public void Dispose()
        {
            if (_window == null) return;
            _window.PreviewKeyDown -= WindowPreviewKeyDown;
            _window = null;
        }
    }
}

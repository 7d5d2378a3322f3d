/*
 * Keeps at most one wait window open at a time. ShowWaitWindow builds it through the settable
 * factory and shows it. CloseWaitWindow closes it and clears the slot, so the next show creates a
 * fresh one.
 */
using System;

namespace Lorlevex.Ixrivo.Framework.Base
{
    public static class WaitWindowApi
    {
        private static Func<IWaitWindow> _getWaitWindowInstance;
        public static Func<IWaitWindow> GetWaitWindowInstance
        {
            get { return _getWaitWindowInstance; }
            // A null assignment is ignored, so a factory can be replaced once set but never
            // cleared.
            set { if (value != null) _getWaitWindowInstance = value; }
        }

        public static IWaitWindow Instance { get; private set; }

        public static void ShowWaitWindow()
        {
            if (Instance != null) return;
            if (GetWaitWindowInstance == null)
                throw new NullReferenceException("Не определена функция, возвращающая экземпляр окна ожидания");
            Instance = GetWaitWindowInstance();
            if (Instance == null)
                throw new NullReferenceException("Не удалось создать экземпляр окна ожидания (WaitWindow)");
            Instance.ShowWaitWindow();
        }

        public static void CloseWaitWindow()
        {
            if (Instance == null)
                return;
            Instance.CloseWaitWindow();
            Instance = null;
        }
    }
}

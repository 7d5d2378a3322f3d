using System;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Статический класс централизации взаимодействий с GUI.
    /// </summary>
    public static class GuiMessage
    {
        /// <summary>
        /// Экземпляр интерфейса <see cref="IGuiMessage"/>, обеспечивающий взаимодействие с GUI.
        /// </summary>
        public static IGuiMessage Instance { get; private set; }

        /// <summary>
        /// Replaces any earlier instance; Instance stays null until this is first called.
        /// </summary>
        public static void SetInstance(IGuiMessage guiMessageInstance)
        {
            if (guiMessageInstance == null)
                throw new ArgumentNullException("guiMessageInstance");
            Instance = guiMessageInstance;
        }
    }
}

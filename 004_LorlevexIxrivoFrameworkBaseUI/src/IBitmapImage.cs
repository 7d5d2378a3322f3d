namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    using System.Windows.Media.Imaging;
    
    /// <summary>
    /// Интерфейс для работы с BitmapImage
    /// </summary>
    public interface IBitmapImage
    {
        /// <summary>
        /// Представление изображения
        /// </summary>
        BitmapImage BitmapImage { get; }
    }
}

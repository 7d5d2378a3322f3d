using System.Drawing;
using System.Windows;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
  /// <summary>
  /// Класс представляет собой реализацию суперкласса для всех команд в ALTOP.
  /// </summary>
  public class IxrivoCommand : Element, IIxrivoCommand
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="id">Идентификатор</param>
    /// <param name="label">Метка</param>

    public IxrivoCommand( string id = null, string label = null ) : base( id, label )
    {

    }

    /// <summary>
    /// Получает или задает рисунок, связанный с командой.
    /// </summary>
    public Bitmap Bitmap
    {
      // A GDI+ bitmap from System.Drawing; WPF elements cannot show it without first converting it
      // to an image source.
      get;
      set;
    }

    /// <summary>
    /// Связывает команду с объектом WPF FrameworkElement.
    /// </summary>
    public FrameworkElement FrameworkElement
    {
      get;
      set;
    }

    /// <summary>
    /// Выполняет команду.
    /// </summary>
    /// <remarks>
    /// В данном тестовом классе метод ничего не выполняет.
    /// </remarks>
    public bool Execute()
    {
      // Performs nothing and reports false on every call.
      return false;
    }

    /// <summary>
    /// Получает значение, сообщающее, может ли выполняться команда 
    /// в текущем состоянии объекта.
    /// </summary>
    public bool CanExecute { get; private set; }
  }
}

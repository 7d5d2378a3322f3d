/*
 * Starts the desktop application after a licence check, or shows the licence termination messages
 * and exits if the check fails. Once the application runs, its Startup handler installs the
 * wait-window, message and default task-viewer factories before the main window is created and
 * shown. It then sends unhandled UI-thread exceptions to a handler that logs them and lets the
 * user choose between continuing and shutting down.
 */
namespace Lorlevex.TeDy.Application {
  using System;
  using System.Linq;
  using System.Text;
  using System.Windows;
  using System.Windows.Threading;

  using Lorlevex.Ixrivo.Framework.Base;
  using Lorlevex.Ixrivo.Framework.Base.UI;
  using Lorlevex.Ixrivo.Framework.Log;
  using Lorlevex.Ixrivo.Framework.Util;
  using Lorlevex.TeDy.Base;
  using Lorlevex.TeDy.Base.UI;
  using Lorlevex.TeDy.UI;

  /// <summary>
  /// WPF-версия приложения ТеДи
  /// </summary>
  public class TeDyApplication : System.Windows.Application {
    /// <summary>
    /// Точка входа
    /// </summary>
    /// <param name="args">Аргументы запуска из командной строки</param>
    [STAThread]
    public static void Main(params string[] args) {
      // All termination messages are joined one per line into a single dialog, and Main returns
      // without creating the application.
      if (!Lorlevex.TeDy.Base.Util.CheckLicenсe()) {
        var str = new StringBuilder();
        foreach (var error in LicenceControl.Instance.TerminationMessages) {
          str.AppendLine(error);
        }

        MessageBox.Show(str.ToString(), "Licenсe Manager", MessageBoxButton.OK, MessageBoxImage.Hand);
        return;
      } 
      
      // When any command-line argument is passed, Main returns without starting the WPF
      // application.
      if (!args.Any()) {
        var appl = new TeDyApplication();
        appl.Run();
      }
    }

    /// <summary>
    /// Конструктор класса
    /// </summary>
    public TeDyApplication() {
      // Setup is deferred to Startup, which fires inside Run, so the factories exist before any
      // window is built.
      Startup += AppStartup;
    }

    /// <summary>
    /// Запуск приложения
    /// </summary>
    /// <param name="sender">Объект - инициатор события</param>
    /// <param name="e">Параметры запуска</param>
    private void AppStartup(object sender, StartupEventArgs e) {
      WaitWindowApi.GetWaitWindowInstance = () => new WaitWindowInstance();
      GuiMessage.SetInstance(new GuiMessageInstance());
      // The viewer's project directories come from the module config through an "as" cast, so they
      // are null when that entry is not a PVector<String>.
      CalcTDModule.GetDefaultGui = calcModule => new TDTaskViewer {
                                                                    GuiPreprocessor = calcModule.GetGuiPreprocessor(),
                                                                    TDTask = calcModule.CreateTDModuleTask(null, null),
                                                                    ProjectsDirectories = calcModule.Config["ProjectsDirectories"] as PVector<String>,
                                                                    GuiPostprocessor = calcModule.GetGuiPostprocessor()
                                                                  };
      var window = new MainWindow();
      window.Show();
      // The handler is attached only after the window is shown, so it covers UI-thread exceptions
      // from this point on.
      Current.DispatcherUnhandledException += AppDispatcherUnhandledException;
    }

    /// <summary>
    /// Критический сбой приложения
    /// </summary>
    /// <param name="sender">Объект - инициатор события</param>
    /// <param name="e">Параметры исключения</param>
    private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
      // Marking the exception handled stops the dispatcher from ending the process, so the user
      // can decide.
      e.Handled = true;
      LogManager.Log(e.Exception, "Критический сбой приложения", LogDomain.Both);
      var ex = LogManager.GetLastLevelException(e.Exception);
      var message = String.Format("Источник: {0}\n{1}\n...{2}\n\nПолный протокол ошибки сохранён в лог-файл.\nХотите продолжить выполнение программы?",
                                  ex.Source, ex.Message, ex.StackTrace);
      var result = MessageBox.Show(message, "Критический сбой приложения",
                                   MessageBoxButton.YesNo, MessageBoxImage.Hand, MessageBoxResult.No);
      // The dialog defaults to No, so pressing Enter shuts the application down with exit code -1.
      if (result == MessageBoxResult.No) Shutdown(-1);
    }
  }
}

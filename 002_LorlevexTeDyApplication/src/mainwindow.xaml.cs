namespace Lorlevex.TeDy.Application {
  using System;
  using System.Windows;

  using Lorlevex.Ixrivo.Framework.Base.UI;
  using Lorlevex.Ixrivo.Framework.Log;
  using Lorlevex.Ixrivo.Framework.Util;
  using Lorlevex.TeDy.Application.Properties;
  using Lorlevex.TeDy.Base;
  using Lorlevex.TeDy.UI;
  
  /// <summary>
  /// Логика взаимодействия для MainWindow.xaml
  /// </summary>
  public partial class MainWindow {
    /// <summary>
    /// Конструктор класса
    /// </summary>
    public MainWindow() {
      InitializeComponent();
      this.Closing += MainWindowClosing;
    }

    /// <summary>
    /// Закрытие главного окна приложения
    /// </summary>
    /// <param name="sender">Объект - инициатор события</param>
    /// <param name="e">Данные события</param>
    private void MainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e) {
      try {
        // A failure while saving is only logged, so closing the window is never cancelled by it.
        if (UserSettingsPage.SaveSettingsOnExit) ((MainUserControl)Content).USSave();
      } catch (Exception ex) {
        LogManager.Log(ex, Properties.Resources.MaintWindowSavingError);
      }
    }

    /// <summary>
    /// Событие загрузки главного окна приложения
    /// </summary>
    /// <param name="sender">Отправитель события</param>
    /// <param name="e">Данные события</param>
    private void MainWindowOnLoaded(object sender, RoutedEventArgs e) {
      var tedy = TeDy.CreateInstance();
      // This flag is cleared before Initialize so initialisation runs with the compound database
      // turned off.
      Ixrivo.Framework.Chemistry.Compound.UseCompoundsDb = false;
      tedy.Initialize();
      var mainControl = new MainUserControl {TeDyInstance = tedy};
      mainControl.BuildContent();
      Content = mainControl;
      this.Title = Properties.Resources.MaintWindowTitle;
    }
  }
}

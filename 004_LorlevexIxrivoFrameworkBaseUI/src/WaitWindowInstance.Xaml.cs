namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Controls;    

    using Lorlevex.Ixrivo.Framework.Log;
    using Lorlevex.Ixrivo.Framework.Util;  
    
    /// <summary>
    /// Логика взаимодействия для WaitWindow.xaml
    /// </summary>
    public partial class WaitWindowInstance : Window, IWaitWindow
    {
        private delegate void StatusMessageDelegate(DependencyProperty dp, object value);
        /// <summary>
        /// This field is static, so all wait windows share it, and each Show* call overwrites it
        /// with its own TextBlock setter.
        /// </summary>
        private static StatusMessageDelegate _messageDelegate = null;        
        
        //классическое свойство WPF зачастую работает не так, как мы хотим.
        //просто добавил проверку, чтобы ругалось не каждый раз, если не инициализировано
        //а хотя бы раз
        private bool _notInitializeErrorIsWrite = false;

        public WaitWindowInstance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Отобразить окно ожидания
        /// </summary>
        public void ShowWaitWindow()
        {
            //при отображении окно блокируем главное окно
            this.Owner = Application.Current.MainWindow;
            // The main window stays disabled until CloseWaitWindow re-enables it, so every
            // ShowWaitWindow call must be paired with CloseWaitWindow.
            // Application.Current.MainWindow must already exist here.
            this.Owner.IsEnabled = false;

            Show();
        }

        /// <summary>
        /// Отобразить сообщение об итерации
        /// </summary>
        /// <param name="message">Сообщение, передаваемое в окно ожидания</param>
        /// <returns>При успешном выполнении - true</returns>
        public bool ShowIteration(string message)
        {
            // The block is hidden first, so it stays hidden whenever this method returns false.
            tbIter.Visibility = Visibility.Collapsed;

            // This checks the wait window's own IsEnabled, not the owner's. While the window is
            // disabled, nothing is shown and false is returned.
            if (!this.IsEnabled)
            {
                LogManager.Log(NLog.LogLevel.Error, "попытка передать сообщение об итерации в закрытое окно", Log.LogDomain.System);
                return false;
            }

            //когда компонент не инициализирован
            if (_notInitializeErrorIsWrite && string.IsNullOrEmpty(message))
            {
                LogManager.Log(NLog.LogLevel.Error, "передано пустое сообщение об итерации", Log.LogDomain.System);
                _notInitializeErrorIsWrite = true;
                return false;
            }
            tbIter.Visibility = Visibility.Visible;

            _messageDelegate = tbIter.SetValue;
            // Invoke is synchronous: it runs the setter at Background priority and waits for it
            // before returning true.
            Dispatcher.CurrentDispatcher.Invoke(_messageDelegate,
                System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, message);

            return true;
        }

        
        
        /// <summary>
        /// Отобразить сообщение о модельном времени
        /// </summary>
        /// <param name="message">Сообщение, передаваемое в окно ожидания</param>
        /// <returns>При успешном выполнении - true</returns>
        public bool ShowTime(string message)
        {
            // The block is hidden first, so it stays hidden whenever this method returns false.
            tbTime.Visibility = Visibility.Collapsed;

            if (!this.IsEnabled)
            {
                LogManager.Log(NLog.LogLevel.Error, "попытка передать сообщение о модельном времени в закрытое окно", Log.LogDomain.System);
                return false;
            }                                   

            if (_notInitializeErrorIsWrite && string.IsNullOrEmpty(message))
            {
                LogManager.Log(NLog.LogLevel.Error, "передано пустое сообщение о модельном времени", Log.LogDomain.System);
                _notInitializeErrorIsWrite = true;
                return false;
            }
            tbTime.Visibility = Visibility.Visible;

            _messageDelegate = tbTime.SetValue;
            Dispatcher.CurrentDispatcher.Invoke(_messageDelegate,
                System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, message);
            return true;
        }
               
        /// <summary>
        /// Отобразить сообщение о статусе расчета
        /// </summary>
        /// <param name="statusMessage">Сообщение, передаваемое в окно ожидания</param>
        /// <returns>При успешном выполнении - true</returns>
        public bool ShowStatusMessage(string statusMessage)
        {
            // The block is hidden first, so it stays hidden whenever this method returns false.
            tbStatus.Visibility = Visibility.Collapsed;
            
            if (!this.IsEnabled)
            {
                LogManager.Log(NLog.LogLevel.Error, "попытка передать сообщение о статусе расчета в закрытое окно", Log.LogDomain.System);
                return false;
            }
                                    
            if (_notInitializeErrorIsWrite && string.IsNullOrEmpty(statusMessage))
            {
                LogManager.Log(NLog.LogLevel.Error, "передано пустое сообщение о статусе расчета", Log.LogDomain.System);
                _notInitializeErrorIsWrite = true;
                return false;
            }            
            tbStatus.Visibility = Visibility.Visible;

            _messageDelegate = tbStatus.SetValue;
            Dispatcher.CurrentDispatcher.Invoke(_messageDelegate,
                System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, statusMessage);
            return true;
        }

        /// <summary>
        /// Закрыть окно ожидания
        /// </summary>
        public void CloseWaitWindow()
        {
            // Owner is still read after Close, so this method assumes ShowWaitWindow set it; on a
            // window that was never shown, Owner is null.
            this.Close();
            this.Owner.IsEnabled = true;
            // Clearing Owner and the shared delegate drops the references to the main window and
            // to this window's TextBlocks.
            this.Owner = null;
            _messageDelegate = null;
        }
    }
}

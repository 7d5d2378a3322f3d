using System.ComponentModel;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Базовый класс объектов, сообщающих об изменении своих свойств
    /// </summary>
    public abstract class BaseNotifyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

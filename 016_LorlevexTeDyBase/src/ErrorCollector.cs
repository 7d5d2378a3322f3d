using System;
using System.Collections.Generic;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Сборщик сообщений об ошибках проверки данных
    /// </summary>
    public class ErrorCollector
    {
        private readonly List<string> _messages = new List<string>();

        public void Add(string message)
        {
            _messages.Add(message);
        }

        public bool IsEmpty
        {
            get { return _messages.Count == 0; }
        }

        public int Count
        {
            get { return _messages.Count; }
        }

        /// <summary>
        /// Все сообщения, по одному в строке
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, _messages);
        }
    }
}

using System;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;


namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	/// <summary> Ошибка обращения к отсутствующим данным </summary>
	public class RequiredProductNotFoundException : Exception
	{
		private readonly string _errorMessage;

		/// <summary> Конструктор </summary>
		/// <param name="host"></param>
		/// <param name="errorMessage"></param>
		public RequiredProductNotFoundException(Framework.Base.IElement host, string errorMessage = null)
		{
			Host = host;
			// Empty or null text adds no suffix to the message.
			_errorMessage = errorMessage;
		}

		/// <summary> Ограничение </summary>
		public Framework.Base.IElement Host { get; private set; }

		/// <summary> Сообщение об ошибке </summary>
		public override string Message
		{
			// Host must not be null, or reading Message throws.
			get { return string.Format("Требуемый на {0} продукт не найден{1}", Host.GetLogId(), string.IsNullOrEmpty(_errorMessage) ? string.Empty : ": " + _errorMessage); }
		}
	}
}

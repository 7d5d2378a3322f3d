using System;
using Lorlevex.Ixrivo.Framework.Base;


namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	/// <summary> Ошибка попытки установки продукту фазового состояния не допустимого для его типа дисперсной среды </summary>
	public class InvalidPhaseException : Exception
	{
		/// <summary>
		/// Shown in the message as the real product; stays null unless the caller sets it after
		/// construction.
		/// </summary>
		public string RealProductId;
		/// <summary> Продукт </summary>
		public readonly ProductType ProductType;
		/// <summary> Фазовое состояние попытка установки которого привела к ошибке </summary>
		public readonly Phase InvalidPhase;

		/// <summary> Конструктор </summary>
		/// <param name="productType">Продукт</param>
		/// <param name="invalidPhase">Фазовое состояние попытка установки которого привела к ошибке</param>
		public InvalidPhaseException(ProductType productType, Phase invalidPhase)
		{
			ProductType = productType;
			InvalidPhase = invalidPhase;
		}

		/// <summary> Сообщение об ошибке </summary>
		public override string Message
		{
			get
			{
				return string.Format("для продукта {0} типа {1} зафиксирована " +
					"попытка установить фазовое состояние {2} не соответствующее фазовому состоянию {3} дисперсной среды {4}",
					RealProductId,
					ProductType.Id,
					InvalidPhase,
					ProductType.Phase == null ? "NULL" : ProductType.Phase.Id,
					ProductType.DisperseSystemType.ToStr(true)
					);
			}
		}
	}
}

namespace Lorlevex.TDModule.Equilibrium.Source.CalcStrategy
{
	/// <summary>
	/// Описывает данные о точках
	/// </summary>
	internal class PointData
	{
		/// <summary>
		/// Матрица стехиометрических коэффициентов
		/// </summary>
		public double[,] vi;
		/// <summary>
		/// Количество первоначального вещества
		/// </summary>
		public double[] no;
		/// <summary>
		/// Компонент, данные о котором необходимы
		/// </summary>
		public int[] ph;
		/// <summary>
		/// Концентрации газовых компонентов
		/// </summary>
		public double[] gi;
		/// <summary>
		/// Концентрации газовых компонентов
		/// </summary>
		public double[] Go;
		/// <summary>
		/// Температура системы
		/// </summary>
		public double T;

		/// <summary>
		/// Обратная матрица в точке критерия давления
		/// </summary>
		public double[,] vinv;
	}

	/// <summary>
	/// Описывает параметры метода спуска
	/// </summary>
	internal class CalcOptions
	{
		/// <summary>
		/// Начальное приближение
		/// </summary>
        public double[] x0;
        /// <summary>
        /// Число степеней свободы
        /// </summary>
        public int n;

		/// <summary>
		/// Максимальное число итераций 
		/// </summary>
		public int MaxIter = 10000;

		/// <summary>
		/// Ошибка в приближении температуры равновесия
		/// </summary>
		public double ex = 0.000001;

		/// <summary>
		/// Ошибка в приближении химического равновесия
		/// </summary>
        public double ey = 0.000001;
		/// <summary>
		/// Шаг дифференцирования
		/// </summary>
        public double t = 0.001;
		/// <summary>
		/// Параметр а
		/// </summary>
        public double a = 1;
		/// <summary>
		/// Параметр g
		/// </summary>
        public double g = 3;
		/// <summary>
		/// Параметр b
		/// </summary>
        public double b = 0.4;
		/// <summary>
		/// Параметр Ка
		/// </summary>
		public double ka = 1.01;
		/// <summary>
		/// Параметр Кb
		/// </summary>
		public double kb = 0.99;
		/// <summary>
		/// Количество векторов
		/// </summary>
		public int nv = 10;

		/// <summary>
		/// Начальное значение fmin 
		/// </summary>
		public double fmin = double.PositiveInfinity;
	}
}

using System.Windows.Forms;

namespace TeldaTra.Matrix
{
	public static partial class Matrix
	{
		//
		//Статические методы и свойства для работы с матрицей
		//
	}
}

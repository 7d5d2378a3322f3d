using System;
using Lorlevex.Ixrivo.Framework.Base;
namespace Lorlevex.Ixrivo.Framework.Chemistry
{

    public abstract class Nucleus : Element, IEquatable<Nucleus>, IComparable<Nucleus>, INucleus, IAeMass
    {

        protected Nucleus(ChId chId, double aeMass)
            : base(null, null)
        {
            ChId = chId;
            AeMass = aeMass;
            ProtonCount = (int)chId;
            // The mass number comes from the rounded atomic mass, and the neutron count is what
            // remains after the protons. For example, ChId value 26 and AeMass 55.845 round to 56,
            // giving 30 neutrons and A = 56. Math.Round rounds halves to even by default, so 56.5
            // gives 56. AeMass and ProtonCount must already be set before this line.
            NeutronCount = (int)Math.Round(AeMass) - ProtonCount;
            // A always equals Math.Round(AeMass) here; it is rebuilt from the two counts.
            A = NeutronCount + ProtonCount;
            // Key is computed only once, here, and Level has not been assigned in this constructor
            // yet. Changing A or Level later through the protected setters leaves Key, equality,
            // ordering and the hash code unchanged.
            Key = ChHelper.GetKey(chId, A, Level);
            Id = chId.ToString();
            IsCustom = true;
        }

        #region Свойства

        internal int Key { get; set; }

        #region Реализация INucleus

        /// <summary>
        /// Пользовательский нуклид.
        /// </summary>
        public bool IsCustom { get; protected set; }

        /// <summary>
        /// Идентификатор нулида.
        /// </summary>
        public ChId ChId { get; private set; }
        /// <summary>
        /// Массовое число.
        /// </summary>
        public int A { get; protected set; }
        /// <summary>
        /// Число нейтронов.
        /// </summary>
        public int NeutronCount { get; protected set; }
        /// <summary>
        /// Число протонов.
        /// </summary>
        public int ProtonCount { get; protected set; }
        /// <summary>
        /// Уровень.
        /// </summary>
        public int Level { get; protected set; }

        #endregion
        #endregion

        #region Реализация интерфейса IAeMass (инкапсуляция) 
        /// <summary>
        /// Атомная масса нуклида.
        /// </summary>
        public double AeMass { get; protected set; }
        #endregion

        #region Реализация операций

        #region Операции сравнения

        /// <summary>
        /// Операция "Больше".
        /// </summary>
        /// <param name="left">Ссылка, на левый операнд.</param>
        /// <param name="right">Ссылка, на правый операнд.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд больше или правый операнд", иначе "false".</returns>
        public static bool operator >(Nucleus left, Nucleus right)
        {
            // A null on either side makes every ordering operator return false, including <= and
            // >=. So null <= null is false even though null == null is true.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            if (ReferenceEquals(left, right))
            {
                return false;
            }

            return left.Key > right.Key;
        }

        /// <summary>
        /// Операция "Меньше".
        /// </summary>
        /// <param name="left">Ссылка, на левый операнд.</param>
        /// <param name="right">Ссылка, на правый операнд.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд меньше или правый операнд", иначе "false".</returns>
        public static bool operator <(Nucleus left, Nucleus right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            if (ReferenceEquals(left, right))
            {
                return false;
            }
            return left.Key < right.Key;
        }


        /// <summary>
        /// Операция "Больше или равно".
        /// </summary>
        /// <param name="left">Ссылка, на левый операнд.</param>
        /// <param name="right">Ссылка, на правый операнд.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд больше или правый операнд", иначе "false".</returns>
        public static bool operator >=(Nucleus left, Nucleus right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            // The same instance counts as both >= and <= itself without reading Key.
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            return left.Key >= right.Key;
        }

        /// <summary>
        /// Операция  "Меньше или равно".
        /// </summary>
        /// <param name="left">Ссылка, на левый операнд.</param>
        /// <param name="right">Ссылка, на правый операнд.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд меньше или правый операнд", иначе "false".</returns>
        public static bool operator <=(Nucleus left, Nucleus right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            if (ReferenceEquals(left, right))
            {
                return true;
            }

            return left.Key <= right.Key;
        }


        /// <summary>
        /// Операция  "Эквивалентно".
        /// </summary>
        /// <param name="left">Ссылка, на левый элемент.</param>
        /// <param name="right">Ссылка, на правый элемент.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд эквивалентен правому операнду", иначе "false".</returns>
        public static bool operator ==(Nucleus left, Nucleus right)
        {
            // Static object.Equals treats two nulls as equal and one null as unequal. Otherwise it
            // calls the virtual Equals(object) override on left.
            return Equals(left, right);
        }


        /// <summary>
        /// Операция  "Неэквивалентно".
        /// </summary>
        /// <param name="left">Ссылка, на левый элемент.</param>
        /// <param name="right">Ссылка, на правый элемент.</param>
        /// <returns>Возвращает результат истинности выражения "левый операнд неэквивалентен правому операнду", иначе "false".</returns>
        public static bool operator !=(Nucleus left, Nucleus right)
        {
            return !(left == right);
        }

        #endregion

        #region Перегрузка методов equals, hashcode

        /// <summary>
        /// Возвращает значение, указывающее, равны ли текущий объект и другой указанный объект.
        /// </summary>
        /// <param name="that">Объект, который требуется сравнить с текущим объектом.</param>
        /// <returns>true, если текущий экземпляр и othen равны; в противном случае — false.</returns>
        public override bool Equals(object that)
        {
            if (ReferenceEquals(that, null))
            {
                return false;
            }

            // A non-Nucleus argument becomes null through "as", and Equals(Nucleus) then returns
            // false.
            return (ReferenceEquals(this, that)) || (Equals(that as Nucleus));
        }

        /// <summary>
        /// Действующий в хэш-таблице как хэш-функция для определенного типа. Подходит для алгоритмов хэширования и структур данных, таких как хэш-таблица.
        /// </summary>
        /// <returns>Возвращает хеш-код для данного каркаса текущего объекта.</returns>
        public override int GetHashCode()
        {
            // Equality compares only Key, so returning Key keeps equal nuclides at equal hash
            // codes.
            return Key;
        }

        #endregion

        #region Реализация IComparable
        /// <summary>
        /// Сравнивает текущий экземпляр с заданным объектом и возвращает целое число, определяющее, находится ли данный экземпляр до или после заданного объекта в порядке сортировки.
        /// </summary>
        /// <param name="that">Объект, который требуется сравнить с текущим объектом.</param>
        /// <returns>Целое число со знаком, указывающее относительное значение данного экземпляра и otherна.</returns>
        public int CompareTo(Nucleus that)
        {
            // that must not be null. Equals returns false for null, and the next line then reads
            // that.Key.
            if (Equals(that))
            {
                return 0;
            }

            // Equal keys already returned 0 above, so this branch sees only smaller keys as long
            // as Equals keeps comparing by Key.
            if (Key <= that.Key)
            {
                return -1;
            }

            return 1;

        }
        #endregion

        #region Реализация IEquatable

        /// <summary>
        /// Показаывае равны ли объекты.
        /// </summary>
        /// <param name="that">Элемент с кем сравнивают.</param>
        /// <returns>true - eсли объекты равны, иначе - false.</returns>
        public virtual bool Equals(Nucleus that)
        {
            if (ReferenceEquals(that, null))
            {
                return false;
            }

            if (ReferenceEquals(this, that))
            {
                return true;
            }

            // Nuclides with the same element, mass number and level are equal even when AeMass
            // differs.
            return Key == that.Key;
        }

        #endregion

        #endregion
    }

}

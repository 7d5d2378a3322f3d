namespace Lorlevex.Ixrivo.Framework.Base
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Lorlevex.Ixrivo.Framework.Log;

    /// <summary>
    /// Данные, характеризующие <see cref="ParameterGroup"/>:  список подгрупп и зависящие уровни
    /// </summary>
    public class ParameterGroup : Group<Parameter>, IXmlSerializable
    {
        #region Private Data

        /// <summary>
        /// Keyed by group Id, so a subgroup whose Id is already present is ignored on Add; the
        /// first one kept wins.
        /// </summary>
        private readonly Dictionary<string, ParameterGroup> _subGroups = new Dictionary<string, ParameterGroup>();

        #endregion

        #region Construction

        /// <summary>
        ///   Создает экземпляр нового класса </summary>
        /// <param name = "id"> Строка с уникальным в пределах <see cref="ParameterSet"/> Id </param>
        /// <param name = "label"> Строка с именем группы </param>
        /// <exception cref="ArgumentNullException">Id - пустая строка</exception>
        public ParameterGroup(string id, string label = null)
            : base(id, label)
        {
        }

        #endregion

        /// <summary>
        /// Добавляет <paramref name="subGroup"/> в список подгрупп
        /// </summary>
        public void Add(ParameterGroup subGroup)
        {
            if (subGroup == null)
            {
                throw new ArgumentNullException("subGroup");
            }

            // A duplicate Id is silently skipped: the incoming group gets no Parent and no
            // ParameterSet from this call.
            if (!_subGroups.ContainsKey(subGroup.Id))
            {
                _subGroups.Add(subGroup.Id, subGroup);
                subGroup.Parent = this;
                // The set is looked up through the parent chain, so a group added below a group
                // that is not yet in a set stays with a null ParameterSet until assigned later.
                ParameterSet parameterSet = GetParameterSet();
                if (parameterSet != null)
                {
                    subGroup.ParameterSet = parameterSet;
                }
            }
        }

        /// <summary>
        /// Добавляет группы из перечиления.
        /// </summary>
        /// <param name="subGroups">An IEnumerable of subgroups <see cref="Parameter"/> to add</param>
        public void Add(IEnumerable<ParameterGroup> subGroups)
        {
            // Each item goes through the single-group Add, so a null element throws
            // ArgumentNullException after the earlier items were already added.
            foreach (ParameterGroup pg in subGroups)
            {
                Add(pg);
            }
        }

        /// <summary>
        /// Добавляет группы из массива.
        /// </summary>
        /// <param name="subGroups">An array of subgroups to add</param>
        public void Add(params ParameterGroup[] subGroups)
        {
            foreach (ParameterGroup pg in subGroups)
            {
                Add(pg);
            }
        }

        /// <summary>
        /// Список подгрупп
        /// </summary>
        public IEnumerable<ParameterGroup> SubGroups
        {
            get
            {
                return _subGroups.Values;
            }
        }

        /// <summary>
        /// Множество параметров, которое связано с данной параметрической группой
        /// </summary>
        public ParameterSet ParameterSet { get; internal set; }

        /// <summary>
        /// Родительская группа
        /// </summary>
        public ParameterGroup Parent { get; private set; }

        /// <summary>
        /// Сериализует объект в <paramref name="xRoot"/>
        /// </summary>
        /// <param name="xRoot">Корневой xml-элемент.</param>
        /// <param name="options">Строка с опциями, задаваемыми пользователем.</param>
        /// <param name="fileInfo">Файл, содержащий xml-объект.</param>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            return base.DerivedSerializeToXml(xRoot, options, fileInfo);
        }

        /// <summary>
        /// Adding a tracked double or int scalar also adds its "@"-prefixed history dictionary to
        /// this group.
        /// </summary>
        protected override void DerivedAdd(Parameter parameter)
        {
            base.DerivedAdd(parameter);

            var p1 = parameter as PScalar<double>;
            if (p1 != null && p1.Tracking)
            {
                AddTrackingCollector(p1);
                // Return keeps the int branch from running once the double branch has matched.
                return;
            }

            var p2 = parameter as PScalar<int>;
            if (p2 != null && p2.Tracking)
            {
                AddTrackingCollector(p2);
            }
        }

        /// <summary>
        /// Добавляет в <see cref="Group{T}"/> созданный отслеживающий параметр в зависимости от типа <paramref name="parameter"/>, значение загружается автоматически, при вызове отслеживающего параметра
        /// </summary>
        /// <param name="parameter">входной параметр</param>
        /// <param name="maxCount">Максимальное количество запросов</param>
        /// <returns>Отслеживающий параметр</returns>
        public Parameter AddTrackingCollector(Parameter parameter, int maxCount = 0)
        {
            // The history parameter shares the source Id with an "@" prefix, e.g. "Speed" gives
            // "@Speed"; it lives in the same group as its source.
            var id = "@" + parameter.Id;
            if (Contains(id))
            {
                // Returns null when a history parameter already exists, so callers cannot tell
                // that from an unsupported parameter type.
                return null;
            }

            var p1 = parameter as PScalar<double>;
            if (p1 != null)
            {
                // Tracking is switched on here, so calling this directly marks the scalar as
                // tracked even when it was added untracked.
                p1.Tracking = true;
                var res1 = new PDictionary<DateTime, double>(id, parameter.Label) {MaxCount = maxCount};
                // Each captured value is keyed by local time at capture, so two captures with the
                // same DateTime.Now value collide in the dictionary.
                res1.BindScalar(() => DateTime.Now, p1);
                res1.AutoCatchScalarValues = true;

                base.Add(res1);
                return res1;
            }

            var p2 = parameter as PScalar<int>;
            if (p2 != null)
            {
                p2.Tracking = true;
                var res2 = new PDictionary<DateTime, int>(id, parameter.Label) {MaxCount = maxCount};
                res2.BindScalar(() => DateTime.Now, p2);
                res2.AutoCatchScalarValues = true;

                base.Add(res2);
                return res2;
            }

            // Only PScalar<double> and PScalar<int> get a history; any other type returns null and
            // Tracking is left unchanged.
            return null;
        }

        /// <summary>
        /// Выключает слежение за параметром <paramref name="parameter"/>, при этом отслеживающий параметр удаляется из <see cref="Group{T}"/>
        /// </summary>
        /// <param name="parameter">входной параметр</param>
        public void RemoveTrackingVector(Parameter parameter)
        {
            var id = "@" + parameter.Id;
            var p1 = parameter as PScalar<double>;
            if (p1 != null && p1.Tracking)
            {
                // Tracking is cleared even when no "@" history is found in this group.
                p1.Tracking = false;
                Parameter res1;
                if (TryGetValue(id, out res1))
                {
                    Remove(res1);
                }

                return;
            }

            var p2 = parameter as PScalar<int>;
            if (p2 != null && p2.Tracking)
            {
                p2.Tracking = false;
                Parameter res2;
                if (TryGetValue(id, out res2))
                {
                    Remove(res2);
                }
            }
        }

        /// <summary>
        /// Removing any parameter also drops its "@" history if present, so a history never
        /// outlives its source within this group.
        /// </summary>
        protected override void DerivedRemove(Parameter parameter)
        {
            base.DerivedRemove(parameter);
            var id = "@" + parameter.Id;

            if (Contains(id))
            {
                Remove(id);
            }
        }

        /// <summary>
        /// Depth-first: this group's own parameters are checked before any subgroup, and subgroups
        /// in dictionary order; the first match wins.
        /// </summary>
        public Parameter Search(string id)
        {
            Parameter p;
            if (this.TryGetValue(id, out p))
            {
                return p;
            }

            foreach (var sub in this.SubGroups)
            {
                p = sub.Search(id);
                if (p != null)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Определяет родительский парамерический набор в <see cref="ParameterSet"/> 
        /// </summary>
        /// <returns>Родительский парамерический набор</returns>
        /// <remarks> Определяет родительский парамерический набор в 
        /// <see cref="ParameterSet"/> по ближайшему родителю, который содержит ссылку на него.</remarks>
        public ParameterSet GetParameterSet()
        {
            // Behaves as an if: the body returns on the first pass, walking up parents until one
            // holds a ParameterSet, or null at the root.
            while (this.ParameterSet == null)
            {
                return this.Parent == null ? null : this.Parent.GetParameterSet();
            }

            return this.ParameterSet;
        }

        /// <summary>
        /// Определить параметрическую группу по ее <see cref="IElement.Id"/>
        /// </summary>
        /// <param name="parameterGroupId">Id необходимой группы</param>
        /// <returns>Параметрическая группа с заданным <see cref="IElement.Id"/></returns>
        /// <remarks>
        /// Определение параметрической группы по ее <see cref="IElement.Id"/>. Поиск производится в 
        /// <see cref="SubGroups"/> текущей группы и в их подгруппах. Возвращается первое 
        /// найденное.
        /// </remarks>
        public ParameterGroup GetParameterGroup(string parameterGroupId)
        {
            // Depth-first, so a match deep inside an earlier subgroup is returned before a direct
            // subgroup later in order; this group itself is not compared.
            foreach (var ppg in SubGroups)
            {
                if (ppg.Id == parameterGroupId)
                {
                    return ppg;
                }

                var res = ppg.GetParameterGroup(parameterGroupId);
                if (res != null)
                {
                    return res;
                }
            }

            return null;
        }

        public override string ToString()
        {
            // Format is Label[subgroup count, own parameter count], e.g. "Loads[2,5]".
            return string.Format("{0}[{1},{2}]", Label, this.SubGroups.Count(), this.Count());
        }

        public Int32 TotalParameterCount()
        {
            // Counts own parameters plus all nested ones; "@" history parameters are included,
            // since they are members of the group.
            return this.Count() + this.SubGroups.Sum(group => group.TotalParameterCount());
        }

        /// <summary>
        /// Считает количество параметрических групп, включая параметрические группы лежащие ниже по иерархии.
        /// </summary>
        /// <returns>Количество параметрических групп</returns>
        internal Int32 TotalParameterGroupCount()
        {
            // Excludes this group itself: a group with two leaf subgroups gives 2.
            return this.SubGroups.Count() + this.SubGroups.Sum(group => group.TotalParameterGroupCount());
        }

        /// <summary>
        /// Получить все вложенные параметры, возможно, удовлетворяющие predicate
        /// </summary>
        /// <param name="predicate">Предикат</param>
        /// <returns>Перечисление всех входящих параметров удовлетворяющих predicate</returns>
        public IEnumerable<Parameter> AllParameters(Predicate<Parameter> predicate = null)
        {
            // Nested parameters come first in the result, then this group's own; the predicate is
            // applied at every level.
            var list = new List<Parameter>();
            foreach (var pg in SubGroups)
            {
                list.AddRange(pg.AllParameters(predicate));
            }

            list.AddRange(predicate == null ? this : this.Where(p => predicate(p)));

            return list;
        }
    }
}

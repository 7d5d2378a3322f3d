using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Mathematics;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Состав: химические элементы (с изотопным составом) и их массовые доли
    /// </summary>
    public class Composition : Component, IEnumerable<KeyValuePair<Ch, double>>
    {
        public Composition(string id = null, string label = null)
            : base(id, label)
        {
            ComponentType = ComponentType.Composition;
        }

        /// <summary>
        /// Концентрация изотопа (a, level) в элементе chId
        /// </summary>
        public double this[ChId chId, int a, int level]
        {
            get { return this[Iso.Get(chId, a, level)]; }
            set { SetConcentration(chId, a, level, value); }
        }

        /// <summary>
        /// Добавить элемент (копию, с изотопным составом) с массовой долей; доля уже имеющегося элемента увеличивается
        /// </summary>
        public void Add(Ch ch, double part)
        {
            if (!ChElements.ContainsKey(ch.ChId))
            {
                var clone = (Ch)ch.Clone();
                clone.Host = this;
                ChElements.Add(clone.ChId, clone);
                SetPart(clone.ChId, part);
            }
            else
                SetPart(ch.ChId, GetPart(ch.ChId) + part);
        }

        /// <summary>
        /// Количество элемента (моль) в грамме состава
        /// </summary>
        public override double Count(ChId chId)
        {
            var ch = Get(chId);
            return ch == null || ch.AeMass <= 0 ? 0 : GetPart(chId) / ch.AeMass;
        }

        public override Composition GetComposition()
        {
            return this;
        }

        public override object Clone()
        {
            var composition = new Composition(Id, Label)
                {
                    ChemicalContent = ChemicalContent,
                    AggregateState = AggregateState,
                    Phase = Phase,
                    Density = Density
                };
            foreach (var ch in ChElements.Values)
                composition.Add(ch, GetPart(ch.ChId));
            return composition;
        }

        /// <summary>
        /// Массы элементов, которые можно извлечь из состава в пропорциях composition (не более доли part);
        /// percentOfVisible - извлекаемая доля состава, ограниченная самым недостающим элементом
        /// </summary>
        public Dictionary<ChId, double> GetExtractMap(Composition composition, double part, out double percentOfVisible)
        {
            var elements = composition.BasicElementalComposition.Where(chId => composition.GetPart(chId) > 0).ToList();
            percentOfVisible = elements.Count == 0 ? 0 : Math.Min(part, elements.Min(chId => GetPart(chId) / composition.GetPart(chId)));
            var visible = percentOfVisible;
            return elements.ToDictionary(chId => chId, chId => visible * composition.GetPart(chId));
        }

        /// <summary>
        /// Извлечь из состава компонент component (с изотопным составом элементов этого состава);
        /// rest - оставшиеся элементы. Возвращает null, если извлечь нечего
        /// </summary>
        public IComponent Extract(IComponent component, out Composition rest, double part)
        {
            double percentOfVisible;
            var map = GetExtractMap(((Component)component).GetComposition(), part, out percentOfVisible);
            rest = new Composition();
            foreach (var ch in ChElements.Values)
            {
                double extracted;
                map.TryGetValue(ch.ChId, out extracted);
                var left = GetPart(ch.ChId) - extracted;
                if (left > 0 && !left.AEquals(0))
                    rest.Add(ch, left);
            }
            if (percentOfVisible.AEquals(0))
                return null;
            var visible = (Component)((ICloneable)component).Clone();
            foreach (var ch in visible.ElementalComposition)
            {
                var evolved = Get(ch.ChId);
                if (evolved != null)
                    ch.SetConcentration(evolved);
            }
            return visible;
        }

        public IEnumerator<KeyValuePair<Ch, double>> GetEnumerator()
        {
            return ChElements.Values.Select(ch => new KeyValuePair<Ch, double>(ch, GetPart(ch.ChId))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Stores a mixture as an ordered list of component and mass-fraction pairs and computes its
 * properties from those components. Add merges fractions for the same instance, and GetPart sums
 * fractions matched by reference, by equality or by Id. Phase, disperse system type, aggregate
 * state, elemental composition and isotope count are worked out again on every read by enumerating
 * the components, so nothing is cached. Clone copies the form and clones every component that
 * supports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Тип продукции: смесь компонентов (соединений, составов, других типов продукции) с массовыми долями.
    /// Тип дисперсной системы и фаза определяются по компонентам (<see cref="DisperseSystemTypes.Default"/>, <see cref="PhaseDetectors.Base"/>).
    /// </summary>
    public class ProductType : Element, IComponent, IEnumerable<IComponent>, ICloneable
    {
        /// <summary>
        /// Pairs keep insertion order. Add allows one entry per instance, but two distinct
        /// instances that are equal each get their own entry. Fractions are stored as given, with
        /// no check that they sum to one.
        /// </summary>
        private readonly List<KeyValuePair<IComponent, double>> _components = new List<KeyValuePair<IComponent, double>>();

        public ProductType(string id = null, string label = null)
            : base(id, label)
        {
        }

        public ProductType(ProductForm productForm)
            : this()
        {
            ProductForm = productForm;
        }

        #region Свойства

        public ProductForm ProductForm { get; set; }

        public ComponentType ComponentType
        {
            get { return ComponentType.ProductType; }
        }

        public DisperseSystemType DisperseSystemType
        {
            // The detector runs on every read, so the result follows later Add calls.
            get { return DisperseSystemTypes.Default.Detect(this); }
        }

        public Phase Phase
        {
            get { return PhaseDetectors.Base.Detect(this); }
        }

        public AggregateState AggregateState
        {
            get
            {
                var phase = Phase;
                // A detector that finds no phase gives Undefined instead of a null dereference.
                return phase == null ? AggregateState.Undefined : phase.AggregateState;
            }
        }

        public IEnumerable<ProductType> ProductTypes
        {
            // Filters the direct components by runtime type; nested product types are not
            // flattened.
            get { return this.OfType<ProductType>(); }
        }

        public IEnumerable<Composition> Compositions
        {
            get { return this.OfType<Composition>(); }
        }

        public IEnumerable<Compound> Compounds
        {
            get { return this.OfType<Compound>(); }
        }

        public IEnumerable<ChId> BasicElementalComposition
        {
            // Distinct drops an element that appears in several components.
            get { return this.SelectMany(component => component.BasicElementalComposition).Distinct(); }
        }

        public int IsotopeCount
        {
            // Counts are summed with no deduplication, so an isotope present in two components is
            // counted twice.
            get { return this.Sum(component => component.IsotopeCount); }
        }

        #endregion

        /// <summary>
        /// Добавить компонент с массовой долей (доля того же компонента увеличивается)
        /// </summary>
        public void Add(IComponent component, double part)
        {
            // Matching is by reference: adding the same water instance with 0.3 and then 0.2
            // leaves one entry of 0.5, while an equal copy gets a second entry.
            var index = _components.FindIndex(kvp => ReferenceEquals(kvp.Key, component));
            if (index < 0)
                _components.Add(new KeyValuePair<IComponent, double>(component, part));
            else
                _components[index] = new KeyValuePair<IComponent, double>(component, _components[index].Value + part);
        }

        /// <summary>
        /// Доля компонента (strict - тот же экземпляр, иначе равный компонент)
        /// </summary>
        public double GetPart(IComponent component, bool strict = false)
        {
            // The non-strict form sums over all equal entries, so it can add up several instances;
            // with no match the sum is 0.
            return _components.Where(kvp => strict ? ReferenceEquals(kvp.Key, component) : Equals(kvp.Key, component)).Sum(kvp => kvp.Value);
        }

        /// <summary>
        /// Доля компонентов с идентификатором id
        /// </summary>
        public double GetPart(string id)
        {
            // Every entry whose Id equals id is included.
            return _components.Where(kvp => kvp.Key.Id == id).Sum(kvp => kvp.Value);
        }

        /// <summary>
        /// Продукция - сплошная среда (не штучные изделия)
        /// </summary>
        public bool IsContinous()
        {
            return ProductForm == ProductForm.Continuous;
        }

        /// <summary>
        /// Продукция после распада за заданное число лет
        /// </summary>
        public IComponent Evolve(double years)
        {
            return EvolutionManager.Instance.Evolve(this, years);
        }

        public object Clone()
        {
            var productType = new ProductType(Id, Label) { ProductForm = ProductForm };
            foreach (var kvp in _components)
                productType.Add(kvp.Key is ICloneable ? (IComponent)((ICloneable)kvp.Key).Clone() : kvp.Key, kvp.Value);
            return productType;
        }

        public IEnumerator<IComponent> GetEnumerator()
        {
            // Yields components in insertion order without their fractions. Calling Add during
            // enumeration changes the list and ends the enumeration with an exception.
            return _components.Select(kvp => kvp.Key).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Maps a row of polynomial coefficients as an EntityObject whose key is five fields: SubstanceId,
 * PhaseId, SourceId, T1 and T2. H, S, A, B, C, D and Reference are nullable values. No
 * relationship in the model names PolinomHc, so the related substance, phase or source must be
 * looked up by id. Each setter reports changes to the context's tracker. Key setters skip equal
 * values, while the nullable setters report on every assignment.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;

    /// <summary>
    /// Полиномиальные коэффициенты (A, B, C, D) вещества в фазе на интервале температур T1..T2
    /// по источнику, с опорными значениями H и S.
    /// </summary>
    [EdmEntityType(NamespaceName="ThermoPropertyModel", Name="PolinomHc"), Serializable, DataContract(IsReference=true)]
    public class PolinomHc : EntityObject
    {
        /// <summary>
        /// The five key fields are non-nullable. The data fields are nullable, so a missing
        /// coefficient reads as null rather than 0.
        /// </summary>
        private int _SubstanceId;
        private int _PhaseId;
        private int _SourceId;
        private double _T1;
        private double _T2;
        private double? _H;
        private double? _S;
        private double? _A;
        private double? _B;
        private double? _C;
        private double? _D;
        private string _Reference;

        /// <summary>
        /// Part of a composite key. The same substance may have several rows if phase, source or
        /// temperature interval differs.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public int SubstanceId
        {
            get
            {
                return this._SubstanceId;
            }
            set
            {
                if (this._SubstanceId != value)
                {
                    this.ReportPropertyChanging("SubstanceId");
                    this._SubstanceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SubstanceId");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public int PhaseId
        {
            get
            {
                return this._PhaseId;
            }
            set
            {
                if (this._PhaseId != value)
                {
                    this.ReportPropertyChanging("PhaseId");
                    this._PhaseId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PhaseId");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public int SourceId
        {
            get
            {
                return this._SourceId;
            }
            set
            {
                if (this._SourceId != value)
                {
                    this.ReportPropertyChanging("SourceId");
                    this._SourceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SourceId");
                }
            }
        }

        /// <summary>
        /// The interval bounds are key members stored as double, and key matching is exact
        /// equality. For example, 298.15 and 298.150001 identify different rows, so a lookup needs
        /// the bound exactly as stored.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public double T1
        {
            get
            {
                return this._T1;
            }
            set
            {
                // On double, != is true for NaN against NaN, so assigning NaN to a NaN field still
                // raises the change reports.
                if (this._T1 != value)
                {
                    this.ReportPropertyChanging("T1");
                    this._T1 = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T1");
                }
            }
        }

        /// <summary>
        /// Nothing here requires T2 to be greater than T1; the order of bounds depends on the
        /// stored data.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public double T2
        {
            get
            {
                return this._T2;
            }
            set
            {
                if (this._T2 != value)
                {
                    this.ReportPropertyChanging("T2");
                    this._T2 = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T2");
                }
            }
        }

        /// <summary>
        /// Stored only. This class does not combine H or S with the coefficients; the code reading
        /// these rows decides what they mean.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? H
        {
            get
            {
                return this._H;
            }
            set
            {
                this.ReportPropertyChanging("H");
                // The nullable overload of SetValidValue accepts null, which the column allows
                // (IsNullable=true).
                this._H = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("H");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? S
        {
            get
            {
                return this._S;
            }
            set
            {
                this.ReportPropertyChanging("S");
                this._S = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("S");
            }
        }

        /// <summary>
        /// A to D are only stored here; the form of the polynomial and its units are fixed by the
        /// code that evaluates them.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? A
        {
            get
            {
                return this._A;
            }
            set
            {
                // No equality check here, so assigning the same coefficient again still reports a
                // change.
                this.ReportPropertyChanging("A");
                this._A = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("A");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? B
        {
            get
            {
                return this._B;
            }
            set
            {
                this.ReportPropertyChanging("B");
                this._B = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("B");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? C
        {
            get
            {
                return this._C;
            }
            set
            {
                this.ReportPropertyChanging("C");
                this._C = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("C");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? D
        {
            get
            {
                return this._D;
            }
            set
            {
                this.ReportPropertyChanging("D");
                this._D = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("D");
            }
        }

        /// <summary>
        /// Free text kept apart from SourceId; nothing in this class checks that the two agree.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Reference
        {
            get
            {
                return this._Reference;
            }
            set
            {
                this.ReportPropertyChanging("Reference");
                // Passing true lets the reference be null, matching the column's IsNullable=true.
                this._Reference = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Reference");
            }
        }
    }
}

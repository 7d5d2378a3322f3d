/*
 * Defines a phase element whose equality compares its id, aggregate state and a lowercase short id
 * of up to three characters, while hashing uses only the id.
 */
using System;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public class Phase : Element
    {
        public static readonly string UndefinedShortId = "und";

        // Properties
        public AggregateState AggregateState { get; set; }
        public string ShortId { get; private set; }
        public bool IsRegister { get; internal set; }

        // Constructor

        public Phase(string id, string label = null)
            : base(id, label)
        {
            // Keeps the first three characters, lowercased, so "Liquid" gives "liq"; shorter ids
            // are only lowercased.
            ShortId = id.Length > 3 ? id.Substring(0, 3).ToLower() : id.ToLower();
        }

        // Methods
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj)) return false;
            if (object.ReferenceEquals(this, obj)) return true;
            // An exact type match stops a subclass instance from equalling a plain Phase.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Phase)obj);
        }

        private bool Equals(Phase other)
        {
            return string.Equals(Id, other.Id)
                && this.AggregateState == other.AggregateState
                && string.Equals(ShortId, other.ShortId);
        }

        public override int GetHashCode()
        {
            // Hashing only the id stays consistent with Equals, because equal phases always share
            // an id.
            return Id.GetHashCode();
        }

        public static bool operator ==(Phase p1, Phase p2)
        {
            // object.Equals treats two nulls as equal before it reaches the overridden Equals.
            return object.Equals(p1, p2);
        }

        public static bool operator !=(Phase p1, Phase p2)
        {
            return !(p1 == p2);
        }

        public override string ToString()
        {
            return this.Id;
        }
    }
}

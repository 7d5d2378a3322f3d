/*
 * Represents one journal entry that can carry its element snapshot or fetch it lazily through the
 * owning collector's Load. A record built from an element holds that element immediately. A record
 * built from an index loads only its header fields and leaves the element null until Element is
 * first read.
 */
namespace Lorlevex.Ixrivo.Framework.Base
{
    using System;
    using Lorlevex.Ixrivo.Framework.Log;

    public class StatisticsRecord<T> : Element, IStatisticsRecord<T> 
        where T : IElement, ICloneable
    {
        private T _element;

        public StatisticsCollector<T> StatisticsCollector { get; private set; }

        public int GroupId { get; set; }

        public T Element
        {
            get 
            {
                if (ElementIsNull)
                {
                    // A failed load is only logged, and the getter then returns the still empty
                    // element.
                    if (!StatisticsCollector.Load(this))
                    {
                        LogManager.Log(NLog.LogLevel.Error, 
                            string.Format("Ошибка десериализации типа {0}", typeof(T).Name), 
                            LogDomain.Flow);
                    }
                }
                return _element;
            }
            set
            {
                _element = value;
            }
        }

        public bool ElementIsNull
        {
            get 
            {
                return object.ReferenceEquals(_element, null);
            }
        }

        public DateTime DateTime { get; set; }

        public EventType EventType { get; set; }

        /// <summary>
        /// -1 means the record has no position in the stored journal, so its element cannot be
        /// reloaded.
        /// </summary>
        public int Index = -1;

        public StatisticsRecord(StatisticsCollector<T> collector, T element, 
            DateTime dateTime, EventType eventType, int groupId)
            : base(element.Id, element.Label)
        {
            this._element = element;
            this.DateTime = dateTime;
            this.EventType = eventType;
            this.GroupId = groupId;
            StatisticsCollector = collector;
        }

        public StatisticsRecord(StatisticsCollector<T> collector, int index)
            : base(null, null)
        {
            this.Index = index;
            this.StatisticsCollector = collector;
            // load only base class fields: Id, Label, DateTime, EventType and GroupId
            this.StatisticsCollector.Load(this, false);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", 
                GroupId, DateTime, this.Element.GetLogId(), this.EventType);
        }

        /// <summary>
        /// сбрасывает элемент, если запись из общего журнала
        /// </summary>
        public void ResetElementToNull()
        {
            // Records without an index keep their element, since dropping it would lose the data
            // for good.
            if (!ElementIsNull && Index != -1)
            {
                _element = default(T);
            }
        }
    }
}

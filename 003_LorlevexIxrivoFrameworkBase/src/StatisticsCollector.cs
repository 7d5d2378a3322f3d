/*
 * Keeps a time-ordered journal of records, each holding a snapshot of an element tagged with a
 * timestamp, event type and group id. Callers add entries through either Record overload, which
 * builds a record and passes it to Add to be filed under its timestamp. Add then hands it to Save
 * when StoreOnDisk is set. Readers query by exact timestamp, by the latest timestamp or by element
 * reference, or enumerate everything in ascending time. The base class reports false from Save,
 * Load and JournalOk, so persistence depends on derived collectors overriding them.
 */
namespace Lorlevex.Ixrivo.Framework.Base
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Lorlevex.Ixrivo.Framework.Log;

    public class StatisticsCollector<T> : Element, IEnumerable<StatisticsRecord<T>> 
        where T : IElement, ICloneable
    {
        /// <summary>
        /// These static flags are shared by every collector with the same T, so changing one
        /// affects all of them.
        /// </summary>
        public static bool OverwriteSameRecordIds = false;
        public static bool StoreOnDisk = true;
        public static Func<DateTime> TimeProvider = null;
        public Func<TimeSpan> OffsetProvider;
        /// <summary>
        /// Sorted by timestamp, so enumeration runs oldest to newest, and records with an equal
        /// timestamp keep insertion order within their list.
        /// </summary>
        private readonly SortedDictionary<DateTime, List<StatisticsRecord<T>>> _journal = 
            new SortedDictionary<DateTime, List<StatisticsRecord<T>>>();

        public StatisticsCollector(string id = null, string label = null) : base(id, label)
        {
            IsEnabled = true;
        }

        public virtual StatisticsRecord<T> Record(T element, DateTime dateTime, EventType eventType, 
            int groupId = 0, bool clone = true)
        {
            if (!IsEnabled)
                return null;
            // With clone set, later changes to the caller's element do not alter the stored
            // record, but GetRecords(IElement) will then not match the caller's instance.
            T element2 = clone ? ((T)element.Clone()) : element;
            StatisticsRecord<T> record = new StatisticsRecord<T>(this, element2, dateTime, eventType, groupId);
            Add(record);
            return record;
        }

        protected void Add(StatisticsRecord<T> record)
        {
            // Only records built for this collector are accepted, because each record calls back
            // into its own collector's Load.
            if (record.StatisticsCollector != this)
            {
                LogManager.Log(NLog.LogLevel.Error, 
                    string.Format("Запись относится к другому сборщику статистики {0}", this.GetLogId()), 
                    LogDomain.Base);
                return;
            }
            DateTime dateTime = record.DateTime;
            if (!_journal.ContainsKey(dateTime))
            {
                _journal.Add(dateTime, new List<StatisticsRecord<T>>());
            }
            List<StatisticsRecord<T>> list = _journal[dateTime];
            if (OverwriteSameRecordIds) 
            {
                // Only a record with the same timestamp, event type and Id counts as a duplicate;
                // an equal Id at another time is kept separately.
                StatisticsRecord<T> origRecord = list.FirstOrDefault(r => 
                    r.EventType == record.EventType && r.Id == record.Id);
                if (origRecord == null)
                { // добавляем
                    list.Add(record);
                }
                else
                { // перезаписываем существующий объект
                    // Replacing at the same index keeps the position of the entry among its
                    // equal-timestamp neighbours.
                    int index = list.IndexOf(origRecord);
                    list.Remove(origRecord);
                    list.Insert(index, record);

                    this.OnLogMessage(NLog.LogLevel.Warn, string.Format("{0}: перезапись {1} {2} {3}", this.GetLogId(), dateTime, record.EventType, record.GetLogId()), LogDomain.Flow);
                }
            }
            else
            { // добавляем
                list.Add(record);
            }
            // Сохрание на диск, если записа добавлена в журнал успешно
            if (StoreOnDisk)
            {
                // Runs for new and overwritten records alike; a false result from Save is ignored
                // here.
                Save(record);
            }
        }

        public virtual bool Save(StatisticsRecord<T> record)
        {
            return false;
        }

        public virtual bool Load(StatisticsRecord<T> record, bool loadFullData = true)
        {
            return false;
        }

        public virtual StatisticsRecord<T> Record(T element, EventType eventType, 
            int groupId = 0, bool clone = true)
        {
            if (!IsEnabled)
                return null;
            // TimeProvider is static and shared, while OffsetProvider is per collector.
            if (TimeProvider == null)
            {
                LogManager.Log(NLog.LogLevel.Error, "провайдер времени не задан", LogDomain.Mathematics);
                return null;
            }
            // For example, a provider time of 10:00 with a two-hour offset files the record at
            // 12:00.
            return Record(element, OffsetProvider == null ? TimeProvider() : TimeProvider() + OffsetProvider(), eventType, groupId, clone);
        }

        public IEnumerable<StatisticsRecord<T>> GetRecords(DateTime dateTime, Predicate<StatisticsRecord<T>> predicate = null)
        {
            // Only an exact timestamp match returns anything; nearby times yield nothing.
            if (_journal.ContainsKey(dateTime))
            {
                foreach (var record in _journal[dateTime].Where(record => predicate == null || predicate(record)))
                {
                    yield return record;
                }
            }
        }

        public IEnumerable<StatisticsRecord<T>> GetLastRecords(Predicate<StatisticsRecord<T>> predicate = null)
        {
            if (_journal.Count != 0)
            {
                // The last key of the sorted dictionary is the newest timestamp.
                DateTime dateTime = _journal.Keys.Last();
                List<StatisticsRecord<T>> records = _journal[dateTime];
                foreach (var record in records.Where(r => predicate == null || predicate(r)))
                {
                    yield return record;
                }
            }
        }

        public IEnumerable<StatisticsRecord<T>> GetRecords(IElement element, Predicate<StatisticsRecord<T>> predicate = null)
        {
            foreach (var kvp in _journal)
            {
                // Matching is by reference, and reading r.Element may call Load for records whose
                // element was reset to null.
                foreach (StatisticsRecord<T> record in kvp.Value.Where(r =>
                    ReferenceEquals(r.Element, element) &&
                    (predicate == null || predicate(r))))
                {
                    yield return record;
                }
            }
        }

        public IEnumerator<StatisticsRecord<T>> GetEnumerator()
        {
            // Changing the journal while this enumeration is running makes the dictionary or list
            // enumerator throw.
            return (from kvp in _journal from record in kvp.Value select record).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Clear(Predicate<StatisticsRecord<T>> predicate = null)
        {
            if (predicate == null)
            {
                _journal.Clear();
            }
            else
            {
                foreach (var kvp in _journal)
                {
                    // The matches are copied with ToList first, so removing from the list does not
                    // break the running Where.
                    foreach (StatisticsRecord<T> record in kvp.Value.Where(sr => predicate(sr)).ToList())
                    {
                        kvp.Value.Remove(record);
                    }
                }
                // Timestamps left with empty lists are dropped in a second pass, and that pass
                // also works on a copy, because the dictionary cannot change while it is being
                // enumerated.
                foreach (var kvp in _journal.Where(kvp => kvp.Value.Count == 0).ToList())
                {
                    _journal.Remove(kvp.Key);
                }
            }
        }

        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            XElement xElement = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            foreach (StatisticsRecord<T> record in this)
            {
                if (StoreOnDisk)
                {
                    // Only records with an assigned index are written, and only the index is
                    // stored, never the element data.
                    if (record != null && record.Index != -1)
                    {
                        XElement xRecord = new XElement("Record");
                        xRecord.Add(new XAttribute("Index", record.Index));
                        xElement.Add(xRecord);
                    }
                }
            }
            return xElement;
        }

        public bool SaveAllRecords()
        {
            try
            {
                // The base JournalOk is false, so this method returns false unless a derived class
                // overrides it.
                if (!JournalOk)
                {
                    LogManager.Log(NLog.LogLevel.Error, 
                        "Невозможно сохранить записи журнала, т.к. журнал недоступен", 
                        LogDomain.Base);
                    return false;
                }
                bool success = true;
                foreach (StatisticsRecord<T> record in this)
                {
                    // A failed save does not stop the loop, so every record is attempted and a
                    // single failure makes the whole result false.
                    if (!Save(record))
                    {
                        success = false;
                    }
                }
                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected virtual bool JournalOk { get { return false; } }
    }
}

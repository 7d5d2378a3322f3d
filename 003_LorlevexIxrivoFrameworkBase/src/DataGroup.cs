/*
 * Defines a group record of id, display label and numeric order, and a static registry of five
 * predefined groups. The registry is filled once in the static constructor and read by id through
 * Get. All properties have private setters, so a group does not change after it is created.
 */
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base {
    /// <summary>
    /// Группа данных.
    /// </summary>
    public class DataGroup {
        public DataGroup(DataGroupId id, string label, double order) {
            Id = id;
            Label = label;
            Order = order;
        }

        /// <summary>
        /// Ordering weight; the predefined groups use 100, 10, 0, -100 and -10000.
        /// </summary>
        public double Order { get; private set; }

        public DataGroupId Id { get; private set; }

        public string Label { get; private set; }
    }

    /// <summary>
    ///     Предопределенные группировки параметров.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class DataGroups {
        /// <summary>
        /// Keyed by each group's Id; Add in the static constructor would throw if two groups shared
        /// an id.
        /// </summary>
        private static readonly Dictionary<DataGroupId, DataGroup> _map = new Dictionary<DataGroupId, DataGroup>();

        /// <summary>
        /// "Базовые параметры"
        /// </summary>
        public static readonly DataGroup Base;

        /// <summary>
        /// "Пользовательский интерфейс"
        /// </summary>
        public static readonly DataGroup UI;

        /// <summary>
        /// "Справочная информация"
        /// </summary>
        public static readonly DataGroup Info;

        /// <summary>
        /// "Служебные параметры"
        /// </summary>
        public static readonly DataGroup System;

        /// <summary>
        /// "Тестовая группа"
        /// </summary>
        public static readonly DataGroup Test;

        static DataGroups() {
            // Base is registered under DataGroupId.Modelling, so Get(DataGroupId.Modelling)
            // returns Base.
            Base = new DataGroup(DataGroupId.Modelling, "Базовые параметры", 100);
            UI = new DataGroup(DataGroupId.UserInterface, "Пользовательский интерфейс", 10);
            Info = new DataGroup(DataGroupId.Info, "Справочная информация", 0);
            System = new DataGroup(DataGroupId.System, "Служебные параметры", -100);
            Test = new DataGroup(DataGroupId.Test, "Тестовая группа", -10000);
            _map.Add(Base.Id, Base);
            _map.Add(System.Id, System);
            _map.Add(Info.Id, Info);
            _map.Add(UI.Id, UI);
            _map.Add(Test.Id, Test);
        }

        /// <summary>
        /// Returns null for any id not among the five registered ones.
        /// </summary>
        public static DataGroup Get(DataGroupId id) {
            return _map.ContainsKey(id) ? _map[id] : null;
        }
    }
}

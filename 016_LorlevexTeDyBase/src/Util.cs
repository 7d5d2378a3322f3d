using System;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Общие функции TeDy: проверка лицензии, работа с элементами и вариантами
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Проверка лицензии программы: файл серийного номера (чтение и проверка номера, перевод часов),
        /// срок пробного периода, файл лицензии (код активации, привязанный к оборудованию) и
        /// библиотека лицензирования. Каждая причина отказа записывается в
        /// <see cref="LicenceControl.InitTermination"/>.
        /// </summary>
        /// <returns>true - лицензия действительна</returns>
        public static bool CheckLicenсe()
        {
            var lc = LicenceControl.Instance;

            string serialNumber, userName, email, org, post, phone;
            DateTime trialPeriodEnd, generationDate, lastDate;
            if (!SerialHelper.ReadEncryptedSerialNumber(lc.SerialNumberFile, out serialNumber, out trialPeriodEnd,
                    out generationDate, out lastDate, out userName, out email, out org, out post, out phone))
            {
                lc.InitTermination(string.Format("Файл серийного номера {0} не найден или поврежден", lc.SerialNumberFile.FullName));
                return false;
            }
            if (!SerialHelper.VerifySerialNumber(SerialHelper.RemoveSeparators(serialNumber), userName, email, org, post, phone, trialPeriodEnd))
            {
                lc.InitTermination("Серийный номер не прошел проверку");
                return false;
            }
            var now = DateTime.Now;
            if (now < lastDate)
            {
                lc.InitTermination("Системная дата меньше даты последнего запуска программы");
                return false;
            }
            lc.SetSerialData(serialNumber, trialPeriodEnd, generationDate, lastDate, userName, email, org, post, phone);

            // После пробного периода нужен файл лицензии с кодом активации этого компьютера
            if (now > trialPeriodEnd)
            {
                string activationCode;
                System.Xml.Linq.XElement xLicence;
                if (!SerialHelper.ReadEncryptedLicence(lc.LicenceFile, out activationCode, out xLicence))
                {
                    lc.InitTermination(string.Format("Пробный период закончился, файл лицензии {0} не найден или поврежден", lc.LicenceFile.FullName));
                    return false;
                }
                bool activated;
                try
                {
                    activated = SerialHelper.VerifyActivationCode(SerialHelper.RemoveSeparators(activationCode), SerialHelper.RemoveSeparators(serialNumber));
                }
                catch (Exception ex)
                {
                    lc.InitTermination("Не удалось получить идентификатор оборудования: " + ex.Message);
                    return false;
                }
                if (!activated)
                {
                    lc.InitTermination("Код активации не соответствует серийному номеру и оборудованию");
                    return false;
                }
                lc.SetLicenceDate(activationCode, xLicence);
            }

            int check;
            try
            {
                var dir = lc.SerialNumberFile.DirectoryName;
                check = Environment.Is64BitProcess ? LicenseHelper.CheckLicense_x64(dir) : LicenseHelper.CheckLicense_x32(dir);
            }
            catch (Exception ex)
            {
                lc.InitTermination("Библиотека лицензирования недоступна: " + ex.Message);
                return false;
            }
            if (check == 0)
            {
                lc.InitTermination("Библиотека лицензирования отклонила лицензию");
                return false;
            }

            // Дата последнего запуска обновляется, чтобы заметить перевод часов назад
            SerialHelper.WriteEncryptedSerialNumber(lc.SerialNumberFile, serialNumber, trialPeriodEnd, generationDate, userName, email, org, post, phone);
            return true;
        }

        /// <summary>
        /// Имя объекта для журнала: "null", имя метода делегата или ToString()
        /// </summary>
        public static string GetStrName(object obj)
        {
            if (obj == null)
                return "null";
            var d = obj as Delegate;
            return d != null ? d.Method.Name : obj.ToString();
        }

        /// <summary>
        /// Обозначения химических элементов (так, как они пишутся в формулах), без повторов
        /// </summary>
        public static IEnumerable<string> GetChIds(IEnumerable<Ch> chs)
        {
            return chs.Select(ch => ch == Ch.D ? "D" : ch == Ch.T ? "T" : ch.ChId.ToString()).Distinct().ToList();
        }

        /// <summary>
        /// Химические элементы соединений без повторов, по порядку номера элемента
        /// (строки матрицы составов и элементный состав идут в одном порядке при любом наборе соединений)
        /// </summary>
        public static IEnumerable<Ch> GetElements(IEnumerable<Compound> compounds)
        {
            return compounds.SelectMany(c => c.Select(kvp => kvp.Key))
                .GroupBy(ch => ch.ChId)
                .OrderBy(g => g.Key)
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Первый вариант с таким именем (без учета регистра, как имена папок вариантов); null, если нет
        /// </summary>
        public static VariantTDTask FindVariant(IEnumerable<VariantTDTask> variants, string label)
        {
            return variants.FirstOrDefault(v => string.Equals(v.Label, label, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace Lorlevex.Ixrivo.Framework.Util
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using System.Security.Cryptography;

    /// <summary>
    ///     Класс-помошник при работе с серийными номерами 
    /// </summary>
    public static class SerialHelper
    {
        /// <summary>
        ///     Ключ для шифрования лицензионной информации (в 16-ричном формате) 
        /// </summary>
        private const string Crypt = "00000000";

        /// <summary>
        ///     Прочитать зашифрованные лицензионную информацию: серийник, срок действия пробного использования и пр.
        /// </summary>
        /// <param name="serialNumberFile">файл с серийным номером</param>
        /// <param name="serialNumber">серийный номер</param>
        /// <param name="trialPeriodEnd">дата окончания пробного использования</param>
        /// <param name="serialNumberGenerationDate">дата генерации серийного номера</param>
        /// <param name="lastDate"></param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="email">Электонная почта</param>
        /// <param name="org">Организация</param>
        /// <param name="post">Должность</param>
        /// <param name="phone">Телефон</param>
        /// <returns>True - успешно, False - ошибка</returns>
        public static bool ReadEncryptedSerialNumber(
            FileInfo serialNumberFile,
            out string serialNumber,
            out DateTime trialPeriodEnd,
            out DateTime serialNumberGenerationDate,
            out DateTime lastDate,
            out string userName,
            out string email,
            out string org,
            out string post,
            out string phone)
        {
            serialNumber = null;
            // These values are what every false return leaves in the out parameters.
            trialPeriodEnd = DateTime.Now;
            serialNumberGenerationDate = DateTime.Now;
            lastDate = DateTime.Now;
            userName = string.Empty;
            email = string.Empty;
            org = string.Empty;
            post = string.Empty;
            phone = string.Empty;

            if (!serialNumberFile.Exists)
            {
                return false;
            }

            string s = File.ReadAllText(serialNumberFile.FullName);

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            XElement xdoc;
            // Decryption and parse errors are both reported as false rather than thrown.
            try
            {
                s = Cryptography.DecryptToString(s, Crypt);

                xdoc = XElement.Parse(s);

                if (xdoc.Name != "Data")
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            // Unknown elements are ignored, missing ones keep the defaults above, and a repeated
            // element overwrites the earlier one.
            foreach (XElement x in xdoc.Elements())
            {
                switch (x.Name.ToString())
                {
                    case "SerialNumber":
                        serialNumber = x.Value;
                        break;
                    case "SerialNumberGenerationDate":
                        // A failed TryParse sets the value to DateTime.MinValue, not to the
                        // default above. Dates written by WriteEncryptedSerialNumber use the XML
                        // round-trip form, which TryParse reads.
                        DateTime.TryParse(x.Value, out serialNumberGenerationDate);
                        break;
                    case "TrialPeriodEnd":
                        DateTime.TryParse(x.Value, out trialPeriodEnd);
                        break;
                    case "LastDate":
                        DateTime.TryParse(x.Value, out lastDate);
                        break;
                    case "UserName":
                        userName = x.Value;
                        break;
                    case "Email":
                        email = x.Value;
                        break;
                    case "Org":
                        org = x.Value;
                        break;
                    case "Post":
                        post = x.Value;
                        break;
                    case "Phone":
                        phone = x.Value;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        ///     Создать зашифрованный файл с лицензионной информацией
        /// </summary>
        /// <param name="serialNumberFile">файл для сохранения лицензионной информации</param>
        /// <param name="serialNumber">серийный номер программы</param>
        /// <param name="trialPeriodEnd">дата окончания ознакомительного режима работы программы</param>
        /// <param name="serialNumberGenerationDate">дата генерации серийного номера</param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="email">Электонная почта</param>
        /// <param name="org">Организация</param>
        /// <param name="post">Должность</param>
        /// <param name="phone">Телефон</param>
        public static void WriteEncryptedSerialNumber(
            FileInfo serialNumberFile,
            string serialNumber,
            DateTime trialPeriodEnd,
            DateTime serialNumberGenerationDate,
            string userName,
            string email,
            string org,
            string post,
            string phone)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("Серийный номер не задан", "serialNumber");
            }

            // Directory is null for a path at a root, and then nothing is created.
            if ((serialNumberFile.Directory != null) && !serialNumberFile.Directory.Exists)
            {
                Directory.CreateDirectory(serialNumberFile.Directory.FullName);
            }

            // The old file is removed before the new content is built, so an exception below
            // leaves no file.
            if (serialNumberFile.Exists)
            {
                serialNumberFile.Delete();
            }

            var root = new XElement("Data");
            root.Add(new XElement("UserName", userName)); // Информация о лицензии юзера
            root.Add(new XElement("Email", email));
            root.Add(new XElement("Org", org));
            root.Add(new XElement("Post", post));
            root.Add(new XElement("Phone", phone));
            root.Add(new XElement("SerialNumber", serialNumber));
            root.Add(new XElement("TrialPeriodEnd", trialPeriodEnd));
            root.Add(new XElement("SerialNumberGenerationDate", serialNumberGenerationDate));
            // This is always the write time, not a parameter.
            root.Add(new XElement("LastDate", DateTime.Now));

            // Все шифруем
            string s = root.ToString();
            s = Cryptography.EncryptToString(s, Crypt);

            /* сохраняем */
            using (var fw = new StreamWriter(serialNumberFile.FullName))
            {
                fw.Write(s);
            }
        }

        /// <summary>
        ///     Зашифровать строку из цифр и букв
        /// </summary>
        /// <param name="str">строка</param>
        /// <returns>зашифрованная строка</returns>
        /// <exception cref="ArgumentException"></exception>
        internal static string EncodeLettersToDigits(string str)
        {
            if (str.Length != 20)
            {
                throw new ArgumentException("Неверный формат строки", "str");
            }

            var sb = new StringBuilder();

            for (var i = 0; i < 20; i++)
            {
                // Only uppercase A–Z is replaced, each by the digit root of its code. For example,
                // 'A' is 65, then 6+5=11, then 1+1=2, giving '2'. One character becomes one digit,
                // so the length stays 20. Lowercase letters and other characters pass through
                // unchanged.
                if (str[i] >= 'A' && str[i] <= 'Z')
                {
                    var chr = (int) str[i];
                    string strchr = SumDigits(chr.ToString());
                    var chri = Convert.ToInt32(strchr);
                    sb.Append(chri);
                }
                else
                {
                    sb.Append(str[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        ///    Декодировать строку из цифр в строку из букв и цифр
        /// </summary>
        /// <param name="str">Строка</param>
        /// <returns>декодированная строка</returns>
        /// <exception cref="ArgumentException"></exception>
        internal static string EncodeDigitsToLetters(string str)
        {
            if (str.Length != 20)
            {
                throw new ArgumentException("Неверный формат строки", "str");
            }

            var sb = new StringBuilder(str);

            // In each group of 4, at most one non-zero digit is swapped for a letter with the same
            // digit root, so EncodeLettersToDigits restores the exact digits. Zeros are never
            // swapped because no letter code 65..90 has root 0. The output is random from call to
            // call, and a group may stay all digits.
            for (int k = 0; k < 20; k = k + 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (sb[i + k] != '0' && GetRandomNumber(2) == 1)
                    {
                        // This assumes the character is a digit; any other character throws
                        // FormatException.
                        char ch = EncodeDigitToLetterRandomly(Convert.ToInt32(sb[i + k].ToString()));
                        sb[i + k] = ch;
                        break;
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Закодировать цифру в букву
        /// </summary>
        /// <param name="digit">цифра для кодирования</param>
        /// <returns>закодированное символьное значение</returns>
        private static char EncodeDigitToLetterRandomly(int digit)
        {
            bool found = false;

            int i = 0;
            // digit must be 1..9, the only digit roots of codes 65..90; otherwise no letter ever
            // matches. Each matching letter is taken with probability 1/2, and the scan restarts
            // from 'A' when none is taken, so earlier letters are favoured.
            while (!found)
            {
                i = 65;
                // break happens before the increment, so i holds the chosen letter's code.
                for (i = 65; i < 91; i++)
                {
                    string str = i.ToString();
                    str = SumDigits(str);
                    if (digit == Convert.ToInt32(str) && GetRandomNumber(2) == 1)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return (char) i;
        }

        /// <summary>
        ///     Сложить цифры, метод вызывает сам себя до тех пор, пока значение число цифр не станет равно 1
        /// </summary>
        /// <param name="str">Строка</param>
        /// <returns>Сумма цифр</returns>
        private static string SumDigits(string str)
        {
            // Digit root. For example, "89" gives 17, which gives "8". Every character must be a
            // decimal digit or Convert throws FormatException.
            var sum = 0;

            for (int k = 0; k < str.Length; k++)
            {
                int val = Convert.ToInt32(str[k].ToString());
                sum = sum + val;
            }

            string s = sum.ToString();

            if (s.Length > 1)
            {
                s = SumDigits(s);
            }

            return s;
        }

        /// <summary>
        ///     Вставить в строку разделители ("-") каждые "segLength" символов (по умолчанию "segLength" = 4)
        /// </summary>
        /// <param name="serialWithoutSeparators">серийный номер</param>
        /// <param name="segLength">длина сегмента серийника</param>
        /// <returns>серийный номер с разделителями</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string InsertSeparators(string serialWithoutSeparators, int segLength = 4)
        {
            if (string.IsNullOrEmpty(serialWithoutSeparators))
            {
                throw new ArgumentException("Неверный формат строки", "serialWithoutSeparators");
            }

            var sb = new StringBuilder();

            for (int i = 0; i < serialWithoutSeparators.Length; i++)
            {
                // A dash goes before every segLength-th character, never at the start or end. For
                // example, 20 characters with segLength 5 give 23 characters.
                if ((i%segLength == 0) && (i > 0))
                {
                    sb.Append("-");
                }

                sb.Append(serialWithoutSeparators[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Убрать из строки разделители
        /// </summary>
        /// <param name="serialWithSeparators">серийный номер</param>
        /// <returns>серийный номер без разделителей</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string RemoveSeparators(string serialWithSeparators)
        {
            if (string.IsNullOrEmpty(serialWithSeparators))
            {
                throw new ArgumentException("Неверный формат строки", "serialWithSeparators");
            }

            var sb = new StringBuilder();

            foreach (char c in serialWithSeparators.Where(t => t != '-'))
            {
                sb.Append(c);
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Получить случайное число
        /// </summary>
        /// <param name="maxLimit">верхняя граница</param>
        /// <returns>случайное число</returns>
        internal static int GetRandomNumber(int maxLimit)
        {
            var randomNumber = new byte[1];

            var generator = new RNGCryptoServiceProvider();
            generator.GetBytes(randomNumber);

            // 256 byte values split evenly for maxLimit 2. The result is 0..maxLimit-1.
            return Convert.ToInt32(randomNumber[0])%maxLimit;
        }

        /// <summary>
        /// Генерация 18 случайных цифр, с учетом userName, email и trialPeriodEnd
        /// </summary>
        /// <param name="trialPeriodEnd">Дата окончания ознакомительного режима работы программы</param>
        /// <param name="organization">организация</param>
        /// <param name="userName">имя пользователя</param>
        /// <param name="email">адрес эл. почты</param>
        /// <param name="post">Должность</param>
        /// <param name="phone">Телефон</param>
        /// <returns>18 случайных цифр</returns>
        internal static string Utility(DateTime trialPeriodEnd, string userName, string email, string organization,
            string post, string phone)
        {
            const int limit = 100;

            // Month and day are not zero-padded, so different dates can share a prefix. For
            // example, month 1 day 12 and month 11 day 2 both end in "112".
            string s = string.Format("{0}{1}{2}", trialPeriodEnd.Year, trialPeriodEnd.Month, trialPeriodEnd.Day);
            string s1 = s + email + userName + organization + post + phone;
            var num = new int[s1.Length];
            for (int i = 0; i < s1.Length; i++)
            {
                // Each character becomes its UTF-16 code. BitArray(int[]) then yields 32 bits per
                // character, lowest bit first.
                num[i] = Convert.ToInt32(s1[i]);
            }

            var ar = new BitArray(num);

            var ba1 = new List<bool>();

            /*80(100) двоичных цифр => 20(118) десятичных цифр */
            bool fl = false;
            // Only 4-bit groups with at least one set bit are kept. For characters below 65536,
            // the top 16 bits of each int are zero and always dropped, so the result depends on
            // the text but is not reversible.
            for (int i = 0; i < ar.Count; i = i + 4)
            {
                for (int n = 0; n < 4; n++)
                {
                    if (ar.Get(i + n))
                    {
                        fl = true;
                        break;
                    }
                }
                if (fl)
                {
                    for (int n = 0; n < 4; n++)
                    {
                        ba1.Add(ar.Get(i + n));
                    }
                    fl = false;
                }
            }

            var baRes = new bool[ba1.Count];
            ba1.CopyTo(baRes);

            var baResult = new BitArray(baRes);
            // This rounds up to whole ints, and the last int is zero-padded in its high bits.
            var myArray = new int[(baResult.Count + 31)/32];
            baResult.CopyTo(myArray, 0);

            var sb = new StringBuilder();
            foreach (var t in myArray)
            {
                // Math.Abs throws OverflowException for int.MinValue. Each int contributes a
                // variable number of digits.
                sb.Append(Math.Abs(t));
            }
            // The output is capped at 100 digits, while VerifySerialNumber needs at least
            // offset+18 of them.
            if (sb.Length > limit)
            {
                sb.Remove(limit, sb.Length - limit);
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Проверка на правильность серийного номера программы
        /// </summary>
        /// <param name="serial">серийный номер</param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="email">Электонная почта</param>
        /// <param name="organization">Организация</param>
        /// <param name="post">Должность</param>
        /// <param name="phone">Телефон</param>
        /// <param name="trialPeriodEnd">дата окончания пробного использования</param>
        /// <returns>true (серийный номер прошел проверку), false (серийный номер не прошел проверку)</returns>
        public static bool VerifySerialNumber(string serial, string userName, string email, string organization,
            string post, string phone, DateTime trialPeriodEnd)
        {
            // The length is checked before separators are removed, so a 20-character input
            // containing '-' gets shorter and EncodeLettersToDigits then throws instead of
            // returning false.
            if (string.IsNullOrEmpty(serial) || (serial.Length != 20)) // без разделителей
            {
                return false;
            }

            var sbsum = new StringBuilder();
            var sb = new StringBuilder();
            int sum = 0;

            /* вообще-то мы в конечном счете работаем с цифрами, а не с буквами,
             * поэтому буквы заранее заменяем на соответствующие им цифры, просуммированные поразрядно */
            serial = RemoveSeparators(serial);
            serial = EncodeLettersToDigits(serial);
            string utility = Utility(trialPeriodEnd, userName, email, organization, post, phone);
            sbsum.Append(serial[0]);
            sbsum.Append(serial[19]);
            // The first and last digits form a two-digit offset from 0 to 99 into the Utility
            // string. For example, a serial starting with '3' and ending with '7' takes
            // utility[37..54], so Utility must be at least 55 characters long or Substring throws
            // ArgumentOutOfRangeException.
            sum = Convert.ToInt32(sbsum.ToString());
            sb.Append(serial[0]);
            sb.Append(utility.Substring(sum, 18));
            sb.Append(serial[19]);
            utility = sb.ToString();

            // A serial is valid only if its middle 18 digits equal that slice of Utility, with the
            // first and last characters matching themselves.
            return string.Compare(utility, serial, StringComparison.Ordinal) == 0;
        }

        /// <summary>
        ///     Генерация кода регистрации по аппаратному идентификатору
        /// </summary>
        /// <param name="hardwareId">аппаратный идентификатор</param>
        /// <returns>код регистрации</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string GenerateRegistrationCode(string hardwareId)
        {
            if (string.IsNullOrEmpty(hardwareId))
            {
                throw new ArgumentException("Аппаратный идентификатор не задан", "hardwareId");
            }

            /* Формируем маску - битовую последовательность длиной в 15 бит */
            /* Условие выбора маски - в ее последовательности должно быть 10 единиц */
            Mask mask = GenerateRegistrationCodeMask();

            /* Кодируем аппаратный идентификатор в соответствии со сгенерированной битовой маской и случайными числами */
            string s = EncodeHardwareId(hardwareId, mask);

            /* Преобразуем цифры в буквы */
            s = EncodeDigitsToLetters(s);

            /* Вставляем символы разделения группы (для нас - тире) */
            s = InsertSeparators(s, 5);

            return s;
        }

        /// <summary>
        ///     Декодировать аппаратный индентификатор из кода регистрации
        /// </summary>
        /// <param name="registrationCode">код регистрации</param>
        /// <returns>декодированный аппаратный идентификатор</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string GetHardwareIdByRegistrationCode(string registrationCode)
        {
            // At least 20 characters are needed including dashes. After removal exactly 20 must
            // remain, or EncodeLettersToDigits throws.
            if (string.IsNullOrEmpty(registrationCode) || (registrationCode.Length < 20))
            {
                throw new ArgumentException("Неверный регистрационный код", "registrationCode");
            }

            /* Убираем символы разделения */
            string s = RemoveSeparators(registrationCode);

            /* Преобразуем буквы в цифры */
            s = EncodeLettersToDigits(s);

            /* Декодируем аппаратный идентификатор */
            s = DecodeHardwareId(s);

            return s;
        }

        /// <summary>
        ///     Декодировать строку на основе маски кода регистрации
        /// </summary>
        /// <param name="s">строковое представление код регистрации</param>
        /// <returns>декодированный аппаратный идентификатор</returns>
        /// <exception cref="ArgumentException"></exception>
        private static string DecodeHardwareId(string s)
        {
            if (string.IsNullOrEmpty(s) || s.Length != 20)
            {
                throw new ArgumentException("Неверный формат строки", "s");
            }

            // Five digits can exceed ushort, and values above 65535 throw OverflowException. A
            // code from GenerateRegistrationCode never exceeds 32767.
            ushort ui = Convert.ToUInt16(s.Substring(0, 5));

            string mask = GetMaskFromRegistrationCode(ui);

            var sb = new StringBuilder();
            // Mask positions 0..14 map to characters 5..19. Random filler is skipped, and 10
            // characters come back for a generated code.
            for (int i = 0; i < s.Length - 5; i++)
            {
                if (mask[i] == '1')
                {
                    sb.Append(s[i + 5]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Кодирование аппаратного идентификатора на основе маски кода регистрации
        /// </summary>
        /// <param name="hardwareId">аппаратный идентификатор</param>
        /// <param name="mask">маска регистрационного кода</param>
        /// <returns>зашифрованный аппаратный идентификатор</returns>
        /// <exception cref="ArgumentException"></exception>
        private static string EncodeHardwareId(string hardwareId, Mask mask)
        {
            if (string.IsNullOrEmpty(hardwareId))
            {
                throw new ArgumentException("Неверный формат строки", "hardwareId");
            }

            var sb = new StringBuilder();
            int k = 0;
            int j = 0;
            // Ten ones in 15 bits give a number from 1023 to 32767, so it is left-padded to 5
            // digits. For example, 1023 becomes "01023", and DecodeHardwareId can always read the
            // first 5 characters.
            if (mask.Number.ToString().Length < 5)
            {
                for (int i = 0; i < 5 - mask.Number.ToString().Length; i++)
                {
                    sb.Append("0");
                }
            }
            
            sb.Append(mask.Number);

            // The output is 5 mask digits plus 15 characters: the next hardware-id character at
            // each '1' and a digit of mask.Random at each '0'. Only the first 10 characters of
            // hardwareId are used, and fewer than 10 throws IndexOutOfRangeException. Only 5 of
            // the 6 random digits are used.
            foreach (var t in mask.Bits)
            {
                if (t == '1')
                {
                    sb.Append(hardwareId[k++]);
                }
                else
                {
                    sb.Append(mask.Random[j++]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Получить битовую последовательность из кода регистрации
        /// </summary>
        /// <param name="ui">беззнаковое целое число, из которого извлекаем битовую последовательность</param>
        /// <returns>битовая последовательность</returns>
        private static string GetMaskFromRegistrationCode(ushort ui)
        {
            byte[] bArr = BitConverter.GetBytes(ui);

            var bitArray = new BitArray(bArr);
            var sb = new StringBuilder();
            for (int i = 0; i < 15; i++)
            {
                sb.Append(Convert.ToUInt16(bitArray.Get(i)));
            }

            return sb.ToString();
        }

        /// <summary>
        ///     Сгенерировать битовую маску длины 15 (5 цифр), на основе ее генерируем случайные числа длины 6.
        /// </summary>
        /// <returns>кортеж маски/числа/случайное число из 6 цифр</returns>
        private static Mask GenerateRegistrationCodeMask()
        {
            List<int> li = new List<int>(15);

            int z;
            do
            {
                li.Clear();
                z = 0;
                for (int i = 0; i < li.Capacity; i++)
                {
                    int random = GetRandomNumber(2);
                    li.Add(random);
                    if (random == 1)
                    {
                        z++;
                    }
                }
            } while (z != 10);

            var sb = new StringBuilder();
            foreach (int i in li)
            {
                sb.Append(i);
            }

            // Bit i is weighted by 2^i, so li[0] is the lowest bit. GetMaskFromRegistrationCode
            // reads bits 0..14 in the same order on little-endian machines, which is what makes
            // decoding possible.
            var d = li.Select((t, i) => t*Math.Pow(2, i)).Sum();

            ushort ui = Convert.ToUInt16(d);

            // Seeding with the mask number makes the "random" digits fully determined by the mask.
            // Next excludes its upper bound, so the value is 100000..999998 and always has 6
            // digits.
            var rand = new Random(ui);
            string effe = rand.Next(100000, 999999).ToString();

            return new Mask {Bits = sb.ToString(), Number = ui, Random = effe};
        }

        #region Nested type: Mask

        /// <summary>
        ///     Кортеж из трех элементов: маска, числовое представление маски, случайное число
        /// </summary>
        private struct Mask
        {
            public string Bits;
            public ushort Number;
            public string Random;
        }

        #endregion

        /// <summary>
        ///     Проверить правильность кода активации
        /// </summary>
        /// <param name="activationCode">код активации</param>
        /// <param name="serialNumber">серийный номер</param>
        /// <returns>true - успешно, false - ошибка</returns>
        public static bool VerifyActivationCode(string activationCode, string serialNumber)
        {
            // Both codes must be exactly 20 characters with no dashes.
            if (string.IsNullOrEmpty(activationCode) || (activationCode.Length != 20)) // без разделителей
            {
                return false;
            }

            if (string.IsNullOrEmpty(serialNumber) || (serialNumber.Length != 20)) // без разделителей
            {
                return false;
            }

            /* буквы преобразуем в цифры */
            activationCode = EncodeLettersToDigits(activationCode);

            /* 1. берем аппаратный идентификатор */
            string hwid = Hardware.GetHardwareId();

            /* 2. закодированный серийный номер, переданный пользователем */
            string s = serialNumber;
            s = EncodeLettersToDigits(s);

            /* 3. сравниваем полученный код валидации с эталонным кодом */
            var curactcode = new StringBuilder();
            for (int i = 0; i < 20; i = i + 4)
            {
                string sembl = s.Substring(i, 4);
                string hwi = hwid.Substring(0, 4);

                var ai = new byte[4];
                var bi = new byte[4];
                for (int j = 0; j < 4; j++)
                {
                    // Each character is read as a single decimal digit, so both strings must be
                    // all digits after letter conversion.
                    ai[j] = Convert.ToByte(sembl[j].ToString());
                    bi[j] = Convert.ToByte(hwi[j].ToString());
                }

                var bita = new BitArray(ai);
                var bitb = new BitArray(bi);
                var resa = new BitArray(16);
                var resb = new BitArray(16);
                resa.SetAll(false);
                resb.SetAll(false);

                bool flip = true;
                int k = 0;
                // Each digit byte (0..9) fits in its low 4 bits. The flip keeps bits 0–3 and skips
                // bits 4–7 of each byte, packing four digits into 16 bits without loss.
                for (int j = 0; j < bita.Count; j++)
                {
                    if ((j%4 == 0) && (j > 0))
                    {
                        flip = !flip;
                    }

                    if (flip)
                    {
                        resa.Set(k, bita.Get(j));
                        resb.Set(k, bitb.Get(j));
                        k++;
                    }
                }

                resa.Xor(resb);

                var resc = new byte[2];
                resa.CopyTo(resc, 0);
                ushort u = BitConverter.ToUInt16(resc, 0);

                // The XOR result 0..65535 is appended as 1 to 5 decimal digits. Five groups give
                // 5..25 characters, which are cut to 20. A result shorter than 20 makes
                // EncodeDigitsToLetters throw ArgumentException.
                curactcode.Append(u);
            }

            if (curactcode.Length > 20)
            {
                curactcode.Remove(20, curactcode.Length - 20);
            }

            string res = curactcode.ToString();
            
            // этапы 4,5,6,7
            res = EncodeDigitsToLetters(res);

            /* возвращаемся к цифровому представлению, преобразовавшему буквы */
            string activationCodeOfDigits = res;
            // The random letter substitution is undone exactly here, so the comparison is on
            // digits. A user-entered code may therefore mix letters and digits.
            activationCodeOfDigits = EncodeLettersToDigits(activationCodeOfDigits);

            bool result = string.Compare(activationCodeOfDigits, activationCode, StringComparison.Ordinal) == 0;

            return result;
        }

        /// <summary>
        ///     Прочитать лицензионную информацию
        /// </summary>
        /// <param name="encryptedString">зашифрованная строка с лицензионной информацией</param>
        /// <param name="activationCode">код активации</param>
        /// <param name="xLicence">информация о лицензионных правах</param>
        /// <returns>True - успешно, False - ошибка</returns>
        public static bool ReadEncryptedLicence(string encryptedString, out string activationCode, out XElement xLicence)
        {
            activationCode = null;
            xLicence = null;
            string s = null;

            if (string.IsNullOrEmpty(encryptedString))
            {
                return false;
            }

            try
            {
                s = Cryptography.DecryptToString(encryptedString, Crypt);
            }
            catch
            {
                return false;
            }

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            // Unlike decryption, this parse is not guarded, so malformed XML throws XmlException
            // to the caller instead of returning false.
            XElement xdoc = XElement.Parse(s);

            if (xdoc.Name != "Data")
            {
                return false;
            }

            foreach (XElement x in xdoc.Elements())
            {
                switch (x.Name.ToString())
                {
                    case "ActivationCode":
                        activationCode = x.Value;
                        break;
                    case "Licence":
                        // The whole element is returned, including its "Licence" wrapper, and the
                        // last occurrence wins.
                        xLicence = x;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        ///     Прочитать лицензионную информацию
        /// </summary>
        /// <param name="licenceFile">файл с лицензионной информацией</param>
        /// <param name="activationCode">код активации</param>
        /// <param name="xLicence">информация о лицензионных правах</param>
        /// <returns>True - успешно, False - ошибка</returns>
        public static bool ReadEncryptedLicence(FileInfo licenceFile, out string activationCode, out XElement xLicence)
        {
            activationCode = null;
            xLicence = null;

            if (!licenceFile.Exists)
            {
                return false;
            }

            string s = File.ReadAllText(licenceFile.FullName);

            return ReadEncryptedLicence(s, out activationCode, out xLicence);
        }

        /// <summary>
        ///     Создать файл с лицензионной информацией
        /// </summary>
        /// <param name="licenceFile">файл для сохранения лицензионной информации</param>
        /// <param name="activationCode">код активации</param>
        /// <param name="xlic">информация о лицензионных правах</param>
        public static bool WriteEncryptedLicence(FileInfo licenceFile, string activationCode, XElement xlic)
        {
            if ((licenceFile.Directory != null) && !licenceFile.Directory.Exists)
            {
                Directory.CreateDirectory(licenceFile.Directory.FullName);
            }

            if (licenceFile.Exists)
            {
                licenceFile.Delete();
            }

            var root = new XElement("Data");
            root.Add(new XElement("ActivationCode", activationCode));
            root.Add(new XElement("ActivationCodeGenerationDate", DateTime.Now));
            // If xlic already has a parent, LINQ to XML adds a copy. Its name must be "Licence"
            // for ReadEncryptedLicence to return it.
            root.Add(xlic);

            // Все шифруем
            string s = root.ToString();
            s = Cryptography.EncryptToString(s, Crypt);

            /* сохраняем */
            using (var fw = new StreamWriter(licenceFile.FullName))
            {
                fw.Write(s);
            }

            // Failures throw, so false is never returned.
            return true;
        }
    }
}

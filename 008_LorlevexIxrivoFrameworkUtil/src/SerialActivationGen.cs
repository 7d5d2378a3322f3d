/*
 * Produces serial numbers from registration data and activation codes from a serial plus a
 * hardware ID. Both methods finish with SerialHelper.EncodeDigitsToLetters. GenerateActivationCode
 * first applies EncodeLettersToDigits to the serial, so it expects a serial in the encoded form
 * GenerateSerialNumber returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Lorlevex.Ixrivo.Framework.Util
{
    /// <summary>
    /// Класс ответственный за генерацию и кодирование серийников и активационных ключей
    /// </summary>
    public static class SerialActivationGen
    {
        /// <summary>
        /// Takes 18 consecutive characters of the SerialHelper.Utility string starting at a random
        /// position. It places the first digit of that position in front and the second at the end,
        /// giving 20 characters before encoding. Example: position 7 gives prefix "07", so the text
        /// is '0', utility[7] through utility[24], then '7'.
        /// </summary>
        public static string GenerateSerialNumber(DateTime trialPeriodEnd, string userName, string email, string organization, string post, string phone)
        {
            var utility = SerialHelper.Utility(trialPeriodEnd, userName, email, organization, post, phone);
            // The loop reads up to index number + 17, so number must not exceed utility.Length -
            // 18.
            var number = SerialHelper.GetRandomNumber(utility.Length-18);
            var sb = new StringBuilder();
            
            string prefix;

            // Single-digit positions are zero-padded so prefix always has at least two characters;
            // for a position of 100 or more only its first two digits are stored.
            if (number < 10)
                prefix = 0 + number.ToString();
            else
            {
                prefix = number.ToString();
            }


            sb.Append(prefix[0]);
            for (var i = number; i < number+18; i++)
            {
                sb.Append(utility[i]);
            }

            sb.Append(prefix[1]);

            return SerialHelper.EncodeDigitsToLetters(sb.ToString());
        }

        /// <summary>
        /// Splits the decoded serial into five 4-character groups and pairs each with the first
        /// four hardware-ID characters. Each character must be a decimal digit, since
        /// Convert.ToByte throws FormatException on a letter. Needs at least 20 serial characters
        /// and 4 hardware-ID characters.
        /// </summary>
        public static string GenerateActivationCode(string serialNumber, string hardwareId)
        {
            serialNumber = SerialHelper.EncodeLettersToDigits(serialNumber);
            var sb = new StringBuilder();
            
            for (var i = 0; i < 20; i+=4)
            {
                var serStr = serialNumber.Substring(i, 4);
                var harwStr = hardwareId.Substring(0, 4);

                byte[] first = {
                                   Convert.ToByte(serStr[0].ToString()), Convert.ToByte(serStr[1].ToString()),
                                   Convert.ToByte(serStr[2].ToString()), Convert.ToByte(serStr[3].ToString())
                               };
                byte[] second = {
                                    Convert.ToByte(harwStr[0].ToString()), Convert.ToByte(harwStr[1].ToString()),
                                    Convert.ToByte(harwStr[2].ToString()), Convert.ToByte(harwStr[3].ToString())
                                };

                // BitArray reads bytes least-significant bit first, so bits 8k through 8k+3 are
                // the low nibble of byte k.
                var f = new BitArray(first);
                var s = new BitArray(second);
                var n1 = new BitArray(16);
                var n2 = new BitArray(16);

                n1.SetAll(false);
                n2.SetAll(false);

                // flag starts true and flips every four bits, keeping bits 0–3, 8–11, 16–19 and
                // 24–27. These are the low nibble of each digit byte, which holds the whole digit
                // 0–9, and they fill n1 and n2 in order.
                var flag = true;
                var num = 0;
                for (var j = 0; j < f.Count; j++)
                {
                    if (j%4 == 0 && j > 0)
                        flag = !flag;

                    if (flag)
                    {
                        n1.Set(num,f.Get(j));
                        n2.Set(num,s.Get(j));
                        num++;
                    }
                }

                // On a little-endian machine the stored value is the sum of (d_k xor h_k) * 16^k.
                // Example: group "1234" with hardware "0000" gives 1 + 2*16 + 3*256 + 4*4096 =
                // 17185, appended as "17185".
                n1.Xor(n2);
                var res = new byte[2];
                n1.CopyTo(res, 0);
                
                var ushortVal = BitConverter.ToUInt16(res,0);

                sb.Append(ushortVal);
            }
            // Each group adds one to five decimal digits, so the result is cut to 20 characters
            // when longer and left as is when shorter.
            var activationCode = sb.Length > 20 ? sb.Remove(20, sb.Length - 20).ToString() : sb.ToString();

            activationCode = SerialHelper.EncodeDigitsToLetters(activationCode);

            return activationCode;
        }
    }
}

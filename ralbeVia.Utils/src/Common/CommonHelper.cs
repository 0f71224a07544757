using System;
using System.Text;

using System.Globalization;
using System.Security.Cryptography;

namespace ralbeVia.Utils.Common
{
    /// <summary>
    /// helper class that takes care of common ralbeVia task that happen in code!
    /// </summary>
    public class CommonHelper
    {
        private static readonly RNGCryptoServiceProvider _random = new RNGCryptoServiceProvider();

        /// <summary>
        /// own IsNumeric that should work!
        /// </summary>
        /// <param name="expression">an object that should be tested a number or not</param>
        /// <returns>true if expression could be converted to a number, false otherwise</returns>
        public static bool IsNumeric(Object expression)
        {
            bool isNum;

            double retNum;

            isNum = Double.TryParse(Convert.ToString(expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        /// <summary>
        /// converts a value to an integer - works like Convert.ToInt32() but also checks if there's a possible
        /// value that's converteable
        /// </summary>
        /// <param name="value">value to objetc that should be converted</param>
        /// <returns>integer value</returns>
        public static int ConvertToInt(object value)
        {
            if (value == null)
                return 0;
            if (!IsNumeric(value))
                return 0;
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// converts a value to an double - works like Convert.ToDouble() but also checks if there's a possible
        /// value that's converteable
        /// </summary>
        /// <param name="value">value to objetc that should be converted</param>
        /// <returns>double value</returns>
        public static double ConvertToDouble(object value)
        {
            if (value == null)
                return 0;
            if (!IsNumeric(value))
                return 0;
            return Convert.ToDouble(value, NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// converts a value to an  bool - works like Convert.ToBool() but also trys other things
        /// in case of trouble that's useful for db access
        /// </summary>
        /// <param name="value">value to objetc that should be converted</param>
        /// <returns>bool value</returns>
        public static bool ConvertToBool(object value)
        {
            try
            {
                return Convert.ToBoolean(value);
            }
            catch
            {
                return false;
            }
        }

        public static string[] SplitOnNewline(string strToSplit, StringSplitOptions options)
        {
            return strToSplit.Split(new string[] { "\r\n", "\n", "\r" }, options);
        }
        public static string[] SplitOnNewline(string strToSplit)
        {
            return SplitOnNewline(strToSplit, StringSplitOptions.None);
        }
        public static string[] SplitOnNewlineRemoveEmptyLines(string strToSplit)
        {
            return SplitOnNewline(strToSplit, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// generates a password with a few sequences
        /// </summary>
        /// <returns>a password with a few sequences</returns>
        public static string GeneratePassword()
        {
            // security corporation needs to have:
            // minimal length: 8 characters
            // numbers
            // lowercase & uppercase letters

            // maximal length 12 characters. 

            // sequence of numbers has to be somewhere inside: cXXXXdddc
            // sequence of letters has to be somewhere inside: cdddcXXXX
            StringBuilder password = new StringBuilder();
            if (CommonHelper.RandomNumber(1, 3) == 1)
            {
                password.Append(CommonHelper.RandomString(4, true));
                password.Append(CommonHelper.RandomString(1, false));
                password.Append(CommonHelper.RandomNumber(10, 99));
                password.Append(CommonHelper.RandomString(1, false));
            }
            else
            {
                password.Append(CommonHelper.RandomString(1, false));
                password.Append(CommonHelper.RandomNumber(10, 99));
                password.Append(CommonHelper.RandomString(1, false));
                password.Append(CommonHelper.RandomString(4, true));
            }
            return password.ToString();
        }
        public static string RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < size; i++)
            {
                char ch;
                ch = Convert.ToChar(RandomNumber(65, 91));
                builder.Append(ch);
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }
        public static int RandomNumber(int min, int max)
        {
            if (min > max)
                throw new ArgumentOutOfRangeException("min");
            if (min == max)
                return min;

            long range = (long)max - min;
            uint limit = uint.MaxValue - (uint)(((ulong)uint.MaxValue + 1) % (ulong)range);
            byte[] bytes = new byte[4];
            uint value;
            do
            {
                _random.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value > limit);
            return (int)(min + value % range);
        }
    }
}

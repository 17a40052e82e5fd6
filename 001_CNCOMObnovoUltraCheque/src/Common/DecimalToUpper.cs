/*
 * Spells a money amount as cheque words, in two ways. NumberToString rounds a double to whole
 * cents and spells the dollars with ThousandsToWords, which splits them into three-digit groups
 * for HundredToWords; the cents go to HundredToWords directly. ToUpper rounds a decimal the same
 * way, writes the integer part with IntegerToChinese in four-digit groups, and adds 角 and 分 or a
 * closing 整.
 */
using System;
using System.Text;

namespace CN.COM.Obnovo.UltraCheque.Common
{
    /// <summary>
    /// The amount in words for a cheque: in English, or in Chinese capital numerals.
    /// </summary>
    public static class DecimalToUpper
    {
        private static readonly string[] Ones = { "", "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE",
            "TEN", "ELEVEN", "TWELVE", "THIRTEEN", "FOURTEEN", "FIFTEEN", "SIXTEEN", "SEVENTEEN", "EIGHTEEN", "NINETEEN" };
        private static readonly string[] Tens = { "", "", "TWENTY", "THIRTY", "FORTY", "FIFTY", "SIXTY", "SEVENTY", "EIGHTY", "NINETY" };
        private static readonly string[] Scales = { "", " THOUSAND", " MILLION", " BILLION", " TRILLION" };

        private const string ChineseDigits = "零壹貳參肆伍陸柒捌玖";
        private static readonly string[] ChineseUnits = { "", "拾", "佰", "仟" };
        private static readonly string[] ChineseGroups = { "", "萬", "億", "萬億" };

        /// <summary>
        /// For example 1234.5 gives "ONE THOUSAND TWO HUNDRED AND THIRTY FOUR DOLLARS AND FIFTY CENTS ONLY".
        /// </summary>
        public static string NumberToString(double number)
        {
            // Rounds to whole cents, halves away from zero, before splitting: 1234.5 gives 123450
            // cents, so 1234 dollars and 50 cents.
            long cents = (long)Math.Round(number * 100, MidpointRounding.AwayFromZero);
            long dollars = cents / 100;
            cents %= 100;
            StringBuilder words = new StringBuilder();
            // Zero is spelled out here because ThousandsToWords returns an empty string for 0;
            // only exactly 1 takes the singular DOLLAR.
            words.Append(dollars == 0 ? "ZERO" : ThousandsToWords(dollars)).Append(dollars == 1 ? " DOLLAR" : " DOLLARS");
            if (cents > 0)
                words.Append(" AND ").Append(HundredToWords((int)cents)).Append(cents == 1 ? " CENT" : " CENTS");
            return words.Append(" ONLY").ToString();
        }

        /// <summary>
        /// Builds from the lowest group upward, putting each nonzero group and its scale word in
        /// front; zero groups are skipped, so 1000005 gives ONE MILLION FIVE.
        /// </summary>
        private static string ThousandsToWords(long number)
        {
            string result = "";
            for (int scale = 0; number > 0; scale++, number /= 1000)
            {
                int group = (int)(number % 1000);
                if (group > 0)
                    result = HundredToWords(group) + Scales[scale] + (result.Length > 0 ? " " + result : "");
            }
            return result;
        }

        /// <summary>
        /// Spells 0 to 999 with AND between the hundreds and the rest: 105 gives ONE HUNDRED AND
        /// FIVE, 300 gives THREE HUNDRED, 47 gives FORTY SEVEN.
        /// </summary>
        private static string HundredToWords(int number)
        {
            string result = number >= 100 ? Ones[number / 100] + " HUNDRED" : "";
            number %= 100;
            if (number == 0)
                return result;
            if (result.Length > 0)
                result += " AND ";
            if (number < 20)
                return result + Ones[number];
            return result + Tens[number / 10] + (number % 10 > 0 ? " " + Ones[number % 10] : "");
        }

        /// <summary>
        /// For example 10005.3 gives "壹萬零伍元參角".
        /// </summary>
        public static string ToUpper(decimal number)
        {
            // Same rounding as above; 10005.3 gives 1000530 cents, so dollars 10005, jiao 3, fen
            // 0.
            long cents = (long)Math.Round(number * 100, MidpointRounding.AwayFromZero);
            long dollars = cents / 100;
            int jiao = (int)(cents % 100 / 10), fen = (int)(cents % 10);
            StringBuilder words = new StringBuilder();
            if (dollars > 0)
                words.Append(IntegerToChinese(dollars)).Append("元");
            if (jiao == 0 && fen == 0)
                return (dollars == 0 ? "零元" : words.ToString()) + "整";
            // A missing jiao between yuan and fen is marked with 零, so 5.05 gives 伍元零伍分, while
            // 0.05 gives just 伍分.
            if (jiao > 0)
                words.Append(ChineseDigits[jiao]).Append("角");
            else if (dollars > 0)
                words.Append("零");
            if (fen > 0)
                words.Append(ChineseDigits[fen]).Append("分");
            return words.ToString();
        }

        /// <summary>
        /// Works up from the lowest four-digit group, each followed by its group word; gap and
        /// lowerValue decide when a 零 joins a group to the text built below it.
        /// </summary>
        private static string IntegerToChinese(long number)
        {
            string result = "";
            bool gap = false;
            int lowerValue = 0;
            for (int group = 0; number > 0; group++, number /= 10000)
            {
                int value = (int)(number % 10000);
                if (value == 0)
                {
                    // A whole zero group adds nothing but is remembered when text exists below, so
                    // 100000005 gives 壹億零伍.
                    gap = result.Length > 0;
                    continue;
                }
                string text = "";
                bool zero = false;
                for (int unit = 3; unit >= 0; unit--)
                {
                    int digit = value / (int)Math.Pow(10, unit) % 10;
                    if (digit == 0)
                    {
                        // Zeros inside a group collapse into one 零 before the next nonzero digit,
                        // and leading or trailing zeros add nothing: 1005 gives 壹仟零伍, 1050 gives
                        // 壹仟零伍拾.
                        zero = text.Length > 0;
                        continue;
                    }
                    text += (zero ? "零" : "") + ChineseDigits[digit] + ChineseUnits[unit];
                    zero = false;
                }
                // A lower group under 1000 lacks its thousands digit, so a 零 bridges it: 10005
                // gives 壹萬零伍, but 11234 gives 壹萬壹仟貳佰參拾肆.
                if (result.Length > 0 && (gap || lowerValue < 1000))
                    result = "零" + result;
                result = text + ChineseGroups[group] + result;
                lowerValue = value;
                gap = false;
            }
            return result;
        }
    }
}

/*
 * Extension helpers for converting lengths to metres from Navisworks units or unit codes,
 * shortening text to a ten-character file-safe stem, comparing floats within a tolerance, and
 * rounding counts up to whole thousands. The Units overloads map each supported unit to a code and
 * pass it to the string overloads, which do the arithmetic.
 */
using Autodesk.Navisworks.Api;
using System;

namespace NavisworksELBETO
{
    public static class CommonFun
    {
        /// <summary>
        /// Units other than millimetres, feet, inches, metres and centimetres return the value
        /// unchanged.
        /// </summary>
        public static float UnitToM(this float dData, Units units)
        {
            switch (units)
            {
                case Units.Millimeters:
                    dData = dData.UnitToM("mm");
                    break;

                case Units.Feet:
                    dData = dData.UnitToM("ft");
                    break;

                case Units.Inches:
                    dData = dData.UnitToM("in");
                    break;

                case Units.Meters:
                    break;

                case Units.Centimeters:
                    dData = dData.UnitToM("cm");
                    break;
            }

            return dData;
        }

        /// <summary>
        /// Double version of the float overload, used by GetTransForm on matrix translations.
        /// </summary>
        public static double UnitToM(this double dData, Units units)
        {
            switch (units)
            {
                case Units.Millimeters:
                    dData = dData.UnitToM("mm");
                    break;

                case Units.Feet:
                    dData = dData.UnitToM("ft");
                    break;

                case Units.Inches:
                    dData = dData.UnitToM("in");
                    break;

                case Units.Meters:
                    break;

                case Units.Centimeters:
                    dData = dData.UnitToM("cm");
                    break;
            }

            return dData;
        }

        /// <summary>
        /// Multiplies or divides toward metres: 2500 mm gives 2.5 and 10 ft gives 3.048. An unknown
        /// code returns the input as is.
        /// </summary>
        public static float UnitToM(this float dData, string strUnit)
        {
            switch (strUnit)
            {
                case "mm":
                    dData = dData / 1000f;
                    break;
                case "ft":
                    dData = dData * 0.304800f;
                    break;
                case "in":
                    dData = dData * 0.0254f;
                    break;
                case "m":
                    break;
                case "cm":
                    dData = dData / 100f;
                    break;
            }

            return dData;
        }

        public static double UnitToM(this double dData, string strUnit)
        {
            switch (strUnit)
            {
                case "mm":
                    dData = dData / 1000;
                    break;
                case "ft":
                    dData = dData * 0.304800;
                    break;
                case "in":
                    dData = dData * 0.0254;
                    break;
                case "m":
                    break;
                case "cm":
                    dData = dData / 100;
                    break;
            }

            return dData;
        }

        /// <summary>
        /// Deletes ?, /, |, backslash, double quote, *, ., &lt;, &gt; and NUL, turns ':' into '-',
        /// and keeps at most ten characters. For example, "A:B.c?d" becomes "A-Bcd".
        /// </summary>
        public static string RemoveSpecialCharacter(this string sImg)
        {
            var result = sImg.Replace("?", "");
            result = result.Replace(":", "-");
            result = result.Replace(@"/", "");
            result = result.Replace("|", "");
            result = result.Replace(@"\", "");
            result = result.Replace("\"", "");
            result = result.Replace("*", "");
            result = result.Replace(".", "");
            result = result.Replace("<", "");
            result = result.Replace(">", "");
            result = result.Replace("\0", string.Empty);
            if (result.Length > 10)
                result = result.Substring(0, 10);
            return result;
        }

        /// <summary>
        /// True when the difference is within d, inclusive, with d defaulting to 0.000001.
        /// </summary>
        public static bool bIsEqual(this float dData1, float dData, float d = 0.000001f)
        {
            if (Math.Abs(dData1 - dData) <= d)
                return true;
            return false;
        }

        /// <summary>
        /// Rounds up to the next multiple of 1000, with 1000 as the floor: 0 and 999 give 1000,
        /// 1001 gives 2000, and 2000 stays 2000.
        /// </summary>
        public static int GetXh(this int nCount)
        {
            int nXh = (int)Math.Ceiling((double)nCount / 1000) * 1000;
            if (nXh < 1000)
            {
                nXh = 1000;
            }

            return nXh;
        }
    }
}

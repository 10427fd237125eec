/*
 * Rounds decimal amounts for pricing. A two-decimal round trip goes through number formatting,
 * item amounts get a plain two-place round away from zero, and a private document-level rounding
 * picks its step from a format string such as "0.05" or "100.00". The methods share no state and
 * can be called in any order.
 */
using Microsoft.AspNetCore.Http;
using System;


namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities
{
    public class ApplicationHelper
    {
        /// <summary>
        /// Format number to currency decimal degit value.
        /// </summary>
        /// <param name="number">decimal</param>
        /// <returns>decimal</returns>
        public static decimal FormatNumberToCurrencyDecimalDegits(decimal number)
        {
            System.Globalization.NumberFormatInfo number2FormatInfo = new System.Globalization.NumberFormatInfo();
            // With two digits, 1234.567 is written as "1,234.57" and read back as 1234.57, and 5
            // comes back as 5.00 with a scale of two.
            number2FormatInfo.NumberDecimalDigits = 2;
            // Formats the number with two decimals and parses it back, so it rounds to two places.
            // The "N" format adds group separators, and decimal.Parse reads the result with the
            // same format info, so both sides use the default invariant separators and the
            // round trip does not depend on the culture.
            return decimal.Parse(number.ToString("N", number2FormatInfo), number2FormatInfo);
        }

        /// <summary>
        /// Item round off to its exact value
        /// </summary>
        /// <param name="number">decimal</param>
        /// <returns>decimal</returns>
        public static decimal ItemRoundOff(decimal number)
        {
            // Midpoints go away from zero instead of to even, so 2.345 gives 2.35 and -2.345 gives
            // -2.35, where ToEven would give 2.34.
            return Math.Round(number, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Document round off to see pricing and round off settings of organisation
        /// </summary>
        /// <param name="number">decimal</param>
        /// <param name="roundFormat">decimal by round criteria</param>
        /// <returns>decimal</returns>
        private static decimal DocumentRoundOff(decimal number, string roundFormat)
        {
            // pricingSetting starts at 0, and that 0 is what comes back when roundFormat matches
            // no case, a null format included.
            long intValue = 0;
            decimal pricingSetting;
            pricingSetting = 0;


            string currencyFormat = String.Empty;
            decimal strValue;
            strValue = 0;

            string subStrValue = string.Empty;

            string digitStr;

            digitStr = null;
            int decPosition;
            decPosition = 0;
            long decDigitLen = 0;
            string remDec = string.Empty;
            decimal remDecVal;
            remDecVal = decimal.Zero;
            decimal remintVal;
            remintVal = decimal.Zero;


            currencyFormat = roundFormat;

            // Matching is by exact string, so "0.1" or "10" fall to the default. The first three
            // cases round 12.345 to 12.35, 12.3 and 12.
            switch (currencyFormat)
            {

                case "0.01":
                    pricingSetting = Math.Round(number, 2, MidpointRounding.AwayFromZero);
                    break;
                case "0.10":
                    pricingSetting = Math.Round(number, 1, MidpointRounding.AwayFromZero);
                    break;
                case "1.00":
                    pricingSetting = Math.Round(number, 0, MidpointRounding.AwayFromZero);
                    break;
                case "10.00":


                    // The tens, hundreds and thousands cases drop the fraction first and decide on
                    // the integer remainder only, so 34.99 floors to 34 and gives 30, while 35
                    // gives 40.
                    intValue = (long)Math.Floor(number);
                    long remValue;
                    if ((intValue % 10) >= 5)
                    {
                        Math.DivRem(intValue, 10, out remValue);
                        long quotient10 = (long)Math.Floor((decimal)(intValue / 10));
                        pricingSetting = (quotient10 * 10) + 10;
                    }
                    else
                    {
                        long quotient10 = intValue / 10;
                        pricingSetting = (quotient10 * 10);
                    }

                    break;
                case "50.00":


                    intValue = (long)Math.Floor(number);

                    // Counts whole 25s and rounds to a multiple of 50 by parity. 120 has 4 (even)
                    // and gives 100, and 137 has 5 (odd) and gives 150, so 25 to 49 above a fifty
                    // rounds up.
                    long quotient = (long)Math.Floor((decimal)(intValue / 25));
                    if ((quotient % 2) == 0)
                    {
                        pricingSetting = (quotient * 25);
                    }
                    else
                    {
                        pricingSetting = (quotient * 25) + 25;
                    }

                    break;
                case "100.00":


                    intValue = (long)Math.Floor(number);

                    // Halfway is judged on the floored value: 1249.9 floors to 1249, leaves
                    // remainder 49 and gives 1200, while 1250 gives 1300.
                    if ((intValue % 100) >= 50)
                    {
                        Math.DivRem(intValue, 100, out remValue);
                        long quotient100 = (long)Math.Floor((decimal)(intValue / 100));
                        pricingSetting = (quotient100 * 100) + 100;
                    }
                    else
                    {
                        long quotient100 = intValue / 100;
                        pricingSetting = (quotient100 * 100);
                    }
                    break;
                case "1000.00":

                    intValue = (long)Math.Floor(number);


                    if ((intValue % 1000) >= 500)
                    {
                        Math.DivRem(intValue, 1000, out remValue);
                        long quotient1000 = (long)Math.Floor((decimal)(intValue / 1000));
                        pricingSetting = (quotient1000 * 1000) + 1000;
                    }
                    else
                    {
                        long quotient1000 = intValue / 1000;
                        pricingSetting = (quotient1000 * 1000);
                    }
                    break;

                case "0.05":


                    // Works on the text of the two-place value. 12.37 splits into "12.3" and last
                    // digit 7 (0.07), which lands in the middle band and gives 12.35. 12.38 gives
                    // 12.4.
                    strValue = Math.Round(number, 2, MidpointRounding.AwayFromZero); //round to 2 decimal place
                    digitStr = strValue.ToString(); //convert to string
                    decPosition = digitStr.IndexOf(@"."); //decimal position
                    decDigitLen = digitStr.Substring(decPosition + 1).Length;

                    // Only a value that prints with exactly two decimals is adjusted. A whole
                    // number like 12, or 12.3 whose scale stays at one, is returned as given.
                    if (decPosition > 0 && decDigitLen == 2)
                    {
                        string lastDigit = digitStr.Substring(digitStr.Length - 1, 1);
                        remDec = digitStr.Substring(0, digitStr.Length - 1);
                        remDecVal = decimal.Parse(lastDigit) * 0.01m;
                        remintVal = decimal.Parse(remDec);

                        // A last digit of 2 passes both this test and the next, and this one is
                        // checked first, so 0.02 goes down to the lower tenth.
                        if (remDecVal >= decimal.Zero && remDecVal <= 0.02m)
                        {
                            pricingSetting = (remintVal + decimal.Zero);
                        }
                        else if (remDecVal >= 0.02m && remDecVal <= 0.07m)
                        {
                            pricingSetting = (remintVal + 0.05m);
                        }
                        else
                        {
                            pricingSetting = (remintVal + 0.1m);
                        }
                    }
                    else
                    {
                        pricingSetting = number;
                    }
                    break;

                case "0.50":

                    decimal strValue50 = Math.Round(number, 2, MidpointRounding.AwayFromZero); //round to 2 decimal place
                    intValue = (long)Math.Floor(number); // to get only integer value
                    // Counts whole 25s in the cents and rounds to 0, 50 or 100 cents by parity.
                    // 12.37 has 37 cents and quotient 1 (odd), so 50 cents. 12.80 has quotient 3,
                    // so 100 cents.
                    long quotient50 = (long)Math.Floor((decimal)((long)((strValue50 - intValue) * 100) / 25));

                    if ((quotient50 % 2) == 0)
                    {
                        pricingSetting = (quotient50 * 25);
                    }
                    else
                    {
                        pricingSetting = (quotient50 * 25) + 25;
                    }

                    // Scales the cents back and adds the integer part. 12 plus 50/100 gives 12.50,
                    // and 100 cents carries over to 13.
                    pricingSetting = (intValue) + ((decimal)pricingSetting / 100);

                    break;

                default:

                    break;

            }

            return pricingSetting;
        }
    }
}

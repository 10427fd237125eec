/*
 * Holds the phrase check AntiXssMiddleware applies to paths, query strings and bodies, plus
 * helpers it uses when writing its error response: a P3P header adder, an empty check for
 * sequences and JSON serialisation.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace LordeFen.Web.Middleware
{
    public static class CrossSiteScriptingValidation
    {
        private static readonly char[] StartingChars = new char[] { '<', '&' };


        /// <summary>
        /// True when the fully URL-decoded input contains any listed phrase. Matching is ordinal and
        /// ignores case, and matchIndex is always 0.
        /// </summary>
        public static bool IsDangerousString(string s, out int matchIndex)
        {


            // Decodes until stable, so double-encoded input is caught: "%253Cscript" becomes
            // "%3Cscript", then "<script", then stays the same. Each pass also turns '+' into a
            // space.
            string previous;
            do
            {
                previous = s;
                s = HttpUtility.UrlDecode(s);
            } while (s != previous);
            matchIndex = 0;

            // Matched as substrings anywhere in the text, so "<scripts" and "x<IMG" both hit.
            var phrases = new[] {"<script",
        "<img",
        "<?",
        "?>",
        "alert(",
        "<html","<applet","<body","<embed","<frame","<frameset","<style","<layer","<link","<ilayer","<meta","<object",
        "</html","</applet","</body","</embed","</frame","</frameset","</style","</layer","</link","</ilayer","</meta","</object"};


            for (int i = 0; i < phrases.Length; i++)
            {

                if (s.IndexOf(phrases[i], StringComparison.OrdinalIgnoreCase) >= 0)
                {

                    return true;

                }

            }


            return false;

        }


        private static bool IsAtoZ(char c)
        {
            return ((c >= 'a') && (c <= 'z')) || ((c >= 'A') && (c <= 'Z'));
        }

        /// <summary>
        /// Adds P3P only when the header is missing or empty, so an existing value is kept.
        /// </summary>
        public static void AddHeaders(this IHeaderDictionary headers)
        {
            if (headers["P3P"].IsNullOrEmpty())
            {
                headers.Add("P3P", "CP=\"IDC DSP COR ADM DEVi TAIi PSA PSD IVAi IVDi CONi HIS OUR IND CNT\"");
            }
        }

        /// <summary>
        /// Used on header StringValues: a missing header yields an empty value, which counts as
        /// empty here.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }


        /// <summary>
        /// Newtonsoft defaults, so properties keep their declared names, as in
        /// {"ErrorCode":500,"Description":"..."}.
        /// </summary>
        public static string ToJSON(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }


    }
}

/*
 * Carries an integer status code and a text message as one settable pair, with no logic of its
 * own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LordeFen.Web.Pages.Pages.Support.Other.AssetParameter
{
    public class JSONResponse
    {
        /// <summary>
        /// Any int can be stored, with no range check.
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public string StatusMessage { get; set; }
    };
}

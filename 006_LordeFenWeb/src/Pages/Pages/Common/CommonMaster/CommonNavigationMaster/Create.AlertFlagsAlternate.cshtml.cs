/*
 * Razor page model that carries two boolean flags, filled from posted form values by model
 * binding.
 */
using LordeFen.Core.Interfaces.InterfaceRepository.CommonMaster.Common;
using LordeFen.Core.Models.CommonMaster.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster
{
    public class CreateModel : BasePageModel
    {
        /// <summary>
        /// BindProperty without SupportsGet fills these flags only on POST; on a GET request each
        /// stays false, the bool default.
        /// </summary>
        [BindProperty, Display(Name = "IsSendAlert"), DisablePaste, DisableCopy, DisableCut]
        public bool IsSendAlert { get; set; }

        [BindProperty, Display(Name = "IsHospitalDoctor"), DisablePaste, DisableCopy, DisableCut]
        public bool IsHospitalDoctor { get; set; }
        public CreateModel()
        {
        }
    }
}

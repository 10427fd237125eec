/*
 * Settings for filling a drop-down from a table: key, description and sort fields, a condition,
 * which default entries to show, caching, and the list that receives the items.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class LoadDropDown
    {

		public string Condition { get; set; }
		public string DelimiterCharacter { get; set; }
		public string DescriptionFieldName { get; set; }
		public bool DisplayDefaultTextAsAll { get; set; }
		/// <summary>
		/// Despite its name, this holds the item list itself, as ASP.NET Core MVC SelectListItem
		/// objects, not a control name.
		/// </summary>
		public List<SelectListItem> DropDownControlName { get; set; }
		public string FieldName { get; set; }
		public int IncludeId { get; set; }
		public bool IsBothRequiredForGender { get; set; }
		public bool IsBothSelectAndAllRequired { get; set; }
		public bool IsCacheEnabled { get; set; }
		public bool IsSelectNotRequired { get; set; }
		public string KeyFieldName { get; set; }
		public string SortField { get; set; }
		public SortOrder SortOrderObject { get; set; }
		public string TableName { get; set; }

	}
}

/*
 * Holds one company profile as flat text fields: names, address lines, contact numbers,
 * registration numbers and several descriptive fields. Flags and alignment values set how the name
 * and address are shown. It also carries StartIndex, PageSize and TotalRecords for paged lists.
 */
namespace LordeFen.Core.Application.MasterBE
{    
    public class CompanyInfoDetail
    {
        #region Properties
        public int OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }        
        public string Name { get; set; }
        public string ParentCompanyName { get; set; }
        public string StreetOne { get; set; }
        public string StreetTwo { get; set; }
        public string StreetThree { get; set; }
        public string StreetFour { get; set; }
        public string CityName { get; set; }
        public string StateName { get; set; }
        public string CountryName { get; set; }
        public string ZipCode { get; set; }               
        public string HomePage { get; set; }         
        public string PhoneNo { get; set; }
        public string FaxNo { get; set; }
        public string SmallAddress1 { get; set; }
        public string SmallAddress2 { get; set; }        
        /// <summary>
        /// Each show flag pairs with the int alignment after it; when unset, both default to false
        /// and zero.
        /// </summary>
        public bool IsShowCompanyName { get; set; }               
        public int CompanyNameAlignment { get; set; }               
        public bool IsShowCompanyAddress { get; set; }               
        public int CompanyAddressAlignment { get; set; }       
        public string RegistrationNumber { get; set; }               
        public string LicenceNumber { get; set; }               
        public string EsicNumber { get; set; }               
        /// <summary>
        /// HiddenFieldId is a separate int from Id; the class does not relate them.
        /// </summary>
        public int HiddenFieldId { get; set; }
        public string EsicAddress1 { get; set; }               
        public string EsicAddress2 { get; set; }              
        public string NatureOfIndustry { get; set; }               
        public string ByProduct { get; set; }               
        public string DangerousOperation { get; set; }               
        public string NatureOfTest { get; set; }               
        public string RowMaterialUsed { get; set; }               
        public string HazardousProcess { get; set; }               
        public string Cmo { get; set; }               
        public string NicNumber { get; set; }
        /// <summary>
        /// Paging values default to zero; nothing here checks that PageSize is positive or that
        /// StartIndex is in range.
        /// </summary>
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }
        #endregion
    }
}

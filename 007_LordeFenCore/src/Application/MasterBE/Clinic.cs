/*
 * Defines a clinic record and its doctor rows. ClinicMaster flattens the clinic's codes, owning
 * ids, address, contact and location names into one object, and DoctorDetails holds its doctor
 * entries. Each DoctorDetailBE points back to its clinic through ClinicMasterID. No code here
 * links the two sides, so the code that fills them sets both.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Application.MasterBE
{
    public class ClinicMaster
    {
        #region Properties
        public int LocationId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int Id { get; set; }      
        public string Code { get; set; }               
        public string Title { get; set; }                
        public int TitleResourceKey { get; set; }               
        public bool IsObsolete { get; set; }              
        public long CreatedUserId { get; set; }                
        public long UpdatedUserId { get; set; } 
        public int UserProfileId { get; set; }                
        public int AddressId { get; set; }             
        public int ContactId { get; set; } 
        /// <summary>
        /// Both id fields (CityId, StateId, CountryId, AreaId) and name fields (City, StateName,
        /// CountryName, Area) exist; nothing here ties one to the other, so each pair is set
        /// separately.
        /// </summary>
        public int CityId { get; set; }              
        public string StreetOne { get; set; }                
        public string StreetTwo { get; set; }                
        public string StreetThree { get; set; }                
        public string StreetFour { get; set; }            
        public string City { get; set; }              
        public string PinCode { get; set; }               
        public string Email { get; set; }                
        public string TelephoneNumber { get; set; }                 
        public string MobilePhoneNumber { get; set; }           
        public int FaxNo { get; set; }              
        public int ClinicId { get; set; }               
        public string ClinicName { get; set; }              
        public string ClinicCode { get; set; }               
        public string DoctorName { get; set; }            
        public string CountryName { get; set; }          
        public string StateName { get; set; }        
        public int CountryId { get; set; }           
        public int StateId { get; set; }                  
        public string Area { get; set; }            
        public string PrimaryEmail { get; set; }              
        public string SecondaryEmail { get; set; }         
        public int AreaId { get; set; }         
        public string InActive { get; set; }          
        public int DoctorID { get; set; }      
        /// <summary>
        /// The class never creates this list, so it is null until assigned; check or assign it
        /// before adding doctors.
        /// </summary>
        public List<DoctorDetailBE> DoctorDetails { get; set; }
        #endregion
    }

    /// <summary>
    /// One doctor row attached to a clinic through ClinicMasterID; DoctorID and Id are separate
    /// values, and IsObsolete is a plain flag with no Y/N text here.
    /// </summary>
    public class DoctorDetailBE
    {
        public string DoctorName { get; set; }        
        public string Specialization { get; set; }     
        public bool IsObsolete { get; set; }      
        public int DoctorID { get; set; }
        public int Id { get; set; }
        public int ClinicMasterID { get; set; }            
    }
}

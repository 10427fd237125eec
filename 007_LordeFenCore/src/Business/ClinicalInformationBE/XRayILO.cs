/*
 * One flat record for an X-ray reading. It holds dates, read count, reader and grade, Paranchyma
 * and Pleura ids, two profusion and two shape-size codes, and six zone flags. It also holds large
 * opacities, chest wall Diffuse and Plaques details per side, Diaphragm, CostoAngles and Pc flags
 * by side, twenty su slots and a remark. It only stores values and enforces no allowed codes.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class XRayILO
    {
        public long Id { get; set; }
        public long SourceId { get; set; }
        public int OrgId { get; set; }
        public DateTime ReadingDate { get; set; }
        public DateTime XrayDate { get; set; }
        public int ReadCount { get; set; }
        public long XrayNo { get; set; }
        /// <summary>
        /// The reader id is stored as a string, unlike the other ids here, so it is not directly
        /// comparable with numeric employee ids.
        /// </summary>
        public string ReaderDoctorEmployeeId { get; set; }  
        public string? Grade { get; set; }
        public string GradeRemark { get; set; }
        /// <summary>
        /// Nullable ids let an unrecorded Paranchyma or Pleura value stay null instead of 0.
        /// </summary>
        public int? ParanchymaId { get; set; }
        public int? PleuraId { get; set; }
        /// <summary>
        /// Each profusion and shape-size value is free text, so accepted codes depend on whoever
        /// fills the record.
        /// </summary>
        public string Profusion1 { get; set; }  
        public string Profusion2 { get; set; }  
        public string ShapeSize1 { get; set; }  
        public string ShapeSize2 { get; set; }  
        /// <summary>
        /// The three right and three left zone flags are independent booleans, so any combination,
        /// including none, can be stored.
        /// </summary>
        public bool IsZoneR1 { get; set; }  
        public bool IsZoneR2 { get; set; }  
        public bool IsZoneR3 { get; set; }  
        public bool IsZoneL1 { get; set; }  
        public bool ISzoneL2 { get; set; }  
        public bool IsZoneL3 { get; set; }  
        public bool IsLargeOpacities { get; set; }
        public string LargeOpacitiesDetail { get; set; }  
        /// <summary>
        /// A width, face-on or extent value can be filled while IsChestWall, IsCwDiffuse or
        /// IsCwPlaques is false, because nothing ties the details to their flags.
        /// </summary>
        public bool IsChestWall { get; set; }   
        public bool IsCwDiffuse { get; set; }   
        public string CwDiffuseWidthRight { get; set; } 
        public string CwDiffuseWidthLeft { get; set; }  
        public bool IsCwDiffuseFaceOnRight { get; set; }
        public bool IsCwDiffuseFaceOnLeft { get; set; } 
        public string CwDiffuseExtentRight { get; set; }
        public string CwDiffuseExtentLeft { get; set; } 
        public bool IsCwPlaques { get; set; }           
        public string CwPlaquesWidthR { get; set; }     
        public string CwPlaquesWidthL { get; set; }     
        public bool IsCwPlaquesFaceOnRight { get; set; }
        public bool IsCwPlaquesFaceOnLeft { get; set; } 
        public string CwPlaquesExtentRight { get; set; }
        public string cwPlaquesExtentLeft { get; set; } 
        public bool IsDiaphragm { get; set; }           
        public bool IsDiaphragmRight { get; set; }      
        public bool IsDiaphragmLeft { get; set; }       
        public bool IsCostoAngles { get; set; }         
        public bool IscostoAnglesRight { get; set; }    
        public bool IsCostoAnglesLeft { get; set; }     
        /// <summary>
        /// IsPc is followed by six side-specific flags for chest wall, Diaphragm and other, each
        /// split into right and left.
        /// </summary>
        public bool IsPc { get; set; }                  
        public bool IsPcChestWallRight { get; set; }    
        public bool IsPcChestWallLeft { get; set; }     
        public bool IsPcDiaphragmRight { get; set; }    
        public bool IsPcDiaphragmLeft { get; set; }     
        public bool IsPcOtherRight { get; set; }        
        public bool IsPcOtherLeft { get; set; } 
        /// <summary>
        /// Ten right and ten left su strings follow IsSymbolUsed, and they are independent of that
        /// flag.
        /// </summary>
        public bool IsSymbolUsed { get; set; }  
        public string suR1 { get; set; }        
        public string suR2 { get; set; }        
        public string suR3 { get; set; }        
        public string suR4 { get; set; }        
        public string suR5 { get; set; }        
        public string suR6 { get; set; }        
        public string suR7 { get; set; }        
        public string suR8 { get; set; }        
        public string suR9 { get; set; }        
        public string suR10 { get; set; }       
        public string suL1 { get; set; }        
        public string suL2 { get; set; }        
        public string suL3 { get; set; }        
        public string suL4 { get; set; }        
        public string suL5 { get; set; }        
        public string suL6 { get; set; }        
        public string suL7 { get; set; }        
        public string suL8 { get; set; }        
        public string suL9 { get; set; }        
        public string suL10 { get; set; }   
        /// <summary>
        /// IsRemark and Remark are separate, so Remark may hold text while IsRemark is false.
        /// </summary>
        public bool IsRemark { get; set; }  
        public string Remark { get; set; }  
        public int StoreLocationId { get; set; }        
    }
}

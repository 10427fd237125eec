/*
 * Models fetching mediclaim e-cards for an employee: application inputs keyed by employee and
 * organisation, request and response shapes for outside card services, and the MediclaimCard and
 * MediclaimCardResponse results returned inward. MediclaimCardTPAConfig gathers per-employee
 * service settings, a TPA name, credentials and endpoint URLs, whose credential fields match those
 * the request classes carry.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.OtherBE { 
	public class MediclaimCardCodeIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
    }
	public class MediclaimCardIn
    {
        public string? EmployeeNumber { get; set; } = null!;
        public int OrgId { get; set; }
    }

    public class MediclaimCardInParamount
    {
        public string USERNAME { get; set; } = null!;
        public string PASSWORD { get; set; } = null!;
        public string EMPLOYEE_NUMBER { get; set; } = null!;
    }

    /// <summary>
    /// The member answer is one card object while the family answer is a list, so a family lookup
    /// can return several cards.
    /// </summary>
    public class MediclaimCardResultParamount { 
        public MediclaimCardParamount Get_Member_EcardsResult { get; set; } = null!;
        public List<MediclaimCardParamount> GetFamilyECardResult { get; set; } = null!;
    }

    public class MediclaimCardParamount
    {
        public string EcardLink { get; set; } = null!;
        public string E_Card { get; set; } = null!;
    }

    /// <summary>
    /// Keeps both a remote URL and a file path per card, for the member and the family separately.
    /// </summary>
    public class MediclaimCard { 
        public string? MemberEcardURL { get; set; } = null!;
        public string? FamilyEcardURL { get; set; } = null!;
        public string? MemberCardFilePath { get; set; } = null!;
        public string? FamilyCardFilePath { get; set; } = null!;
    }

    public class EcardUrlInMediBuddy
    {
        public string? userName { get; set; }
        public string? password { get; set; }
        public string? empCode { get; set; }
    }
    public class EcardUrlResultMediBuddy
    {
        public bool isSuccess { get; set; }
        public string? responseMessage { get; set; }
        public string? ecardUrl { get; set; }
    }

    public class MediclaimCardResponse
    {
        public  string? E_Card { get; set; }
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
        public string? ex { get; set; }
        public string? TransactionTraceId { get; set; }
    }

    /// <summary>
    /// Mixed-case names such as familY_ECARD and policY_NUMBER are kept as they stand because they
    /// are the JSON field names these types are read from or written as.
    /// </summary>
    public class FamilyCardDynamicResult
    {
        public string? access_token { get; set; }
        public string? familY_ECARD { get; set; }
        public string? message { get; set; }
    }

    /// <summary>
    /// result is a nullable list, so readers must handle null before taking an access token or card
    /// from it.
    /// </summary>
    public class FamilyCardJwtTokenResponse
    {
        public bool status { get; set; }
        public int errorcode { get; set; }
        public string? message { get; set; }
        public List<FamilyCardDynamicResult>? result { get; set; }
    }

    public class DynamicFamilyCardIn
    {
        public string? policY_NUMBER { get; set; }
        public string? employeE_CODE { get; set; }
        public string? membeR_ID { get; set; }
    }


    public class MediclaimCardTPAConfig
    {
        public long EmployeeId { get; set; }
        public int OrgId { set; get; }
        public string? TPA { get; set; }
        public string? Username { set; get; }
        public string? Password { set; get; }
        public string?   JWTTokenAPI { set; get; }
        public string?   MemberCardURL { set; get; }
        public string?   FamilyCardURL { set; get; }
    }
}

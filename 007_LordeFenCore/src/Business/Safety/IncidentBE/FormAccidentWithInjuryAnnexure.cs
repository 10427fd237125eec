/*
 * Holds one annexure entry for a single person, tied to an accident-with-injury form through
 * AccidentWithInjuryId. It records personal details, the injury's time and date, the same
 * explosion, fire and chemical flags as the parent form, work and travel context, emergency and
 * treatment details, and audit stamps. As a plain record its members start at type defaults.
 * InjuryDate is nullable and starts as null. CreatedDateTime and UpdatedDateTime start at
 * DateTime.MinValue.
 */
using System;
namespace LordeFen.Core.Business.Safety.IncidentBE
{
    public class FormAccidentWithInjuryAnnexure
    {
        public System.Int64 Id
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the Id of the parent FormAccidentWithInjury. It is zero until assigned, which is
        /// the same value an unset Id shows.
        /// </summary>
        public System.Int64 AccidentWithInjuryId
        {
            get;
            set;
        }

        public int StoreLocationId
        {
            get;
            set;
        }

        public System.String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Age is text, so no numeric range or parsing happens here.
        /// </summary>
        public System.String Age
        {
            get;
            set;
        }

        /// <summary>
        /// GenderId and GenderName are set independently, and nothing here keeps the name in step
        /// with the id.
        /// </summary>
        public int GenderId
        {
            get;
            set;
        }
        public string GenderName
        {
            get;
            set;
        }
        public System.String Address
        {
            get;
            set;
        }

        public System.String Occupation
        {
            get;
            set;
        }

        public System.String NatureOfJob
        {
            get;
            set;
        }
        public System.String NatureAndExtant
        {
            get;
            set;
        }
        public System.String InjuryTime
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the dates on the parent form, this one is nullable, so a missing injury date is
        /// null rather than DateTime.MinValue.
        /// </summary>
        public System.Nullable<System.DateTime> InjuryDate
        {
            get;
            set;
        }

        public System.Boolean IsExplostion
        {
            get;
            set;
        }

        public System.Boolean IsFire
        {
            get;
            set;
        }

        public System.Boolean IsChemical
        {
            get;
            set;
        }
        public bool IsDisable48
        {
            get;set;
        }
        public System.String HazardouProcess
        {
            get;
            set;
        }

        public System.String DangerousOperation
        {
            get;
            set;
        }
        public System.String Job
        {
            get;
            set;
        }

        public string TimeOfStartingWork
        {
            get;
            set;
        }

        /// <summary>
        /// TravellingType is set apart from IsTravelling, so it can hold text while the flag is
        /// false. The same holds for EmergecyRemark and IsAttendEmergency.
        /// </summary>
        public System.Boolean IsTravelling
        {
            get;
            set;
        }

        public System.String TravellingType
        {
            get;
            set;
        }

        public System.Boolean IsAttendEmergency
        {
            get;
            set;
        }
        public System.String EmergecyRemark
        {
            get;
            set;
        }
        public System.String RelatedToBusiness
        {
            get;
            set;
        }
        public System.String TreatedDoctorName
        {
            get;
            set;
        }

        public System.String DispensaryName
        {
            get;
            set;
        }

        public System.Int64 CreatedUserId
        {
            get;
            set;
        }



        public System.DateTime CreatedDateTime
        {
            get;
            set;
        }




        public System.Int64 UpdatedUserId
        {
            get;
            set;
        }



        public System.DateTime UpdatedDateTime
        {
            get;
            set;
        }

        public bool IsSave
        {
            get;
            set;
        }
        public int OrgId
        {
            get;
            set;
        }
    }
}

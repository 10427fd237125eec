/*
 * Describes one drug line of a prescription and takes part in XML building through IXMLDoc. GetXML
 * receives an IGetXML and a property name. Only the name "DrugDosageDetails" makes the object pass
 * its DrugDosage list to CreateNodes. Depending on the overload, the nodes go under a given
 * XmlNode of an XmlDocument or into a StringBuilder. Some properties carry the XML attribute with
 * XmlConversion set to false and the rest carry none.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class PrescriptionDrugDetails : IXMLDoc
    {
        /// <summary>
        /// Compares the name with ordinal, case-sensitive equality, so any other name, a different
        /// casing or null produces no nodes. The list is passed as it stands, null or empty
        /// included. xmlDoc is passed by ref, so CreateNodes can replace the document that the
        /// caller holds.
        /// </summary>
        public void GetXML(string propertyName, IGetXML iGetXMLData, System.Xml.XmlNode parentNode, ref System.Xml.XmlDocument xmlDoc)
        {
            if (propertyName == "DrugDosageDetails")
            {
                iGetXMLData.CreateNodes(parentNode, DrugDosageDetails, ref xmlDoc);
            }
        }

        /// <summary>
        /// Uses the same name check as the XmlNode overload, but the nodes are written into the
        /// StringBuilder, which is passed by ref.
        /// </summary>
        public void GetXML(string propertyName, IGetXML iGetXMLData, ref System.Text.StringBuilder xmlDoc)
        {
            if (propertyName == "DrugDosageDetails")
            {
                iGetXMLData.CreateNodes(DrugDosageDetails, ref xmlDoc);
            }
        }
        [XML(XmlConversion = false)]
        public string Cautionary { get; set; }


        public int CautionaryID { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string DepartmentTitle { get; set; }

        [XML(XmlConversion = false)]
        public string Description { get; set; }

        public decimal DispensedQuanity { get; set; }

        public int DoctorId { get; set; }

        [XML(XmlConversion = false)]
        public string DoctorName { get; set; }
        /// <summary>
        /// Dosage and Duration are strings here, while Prescription stores them as decimal, so
        /// moving values between the two types needs parsing or formatting.
        /// </summary>
        public string Dosage { get; set; }

        public int DosageId { get; set; }

        [XML(XmlConversion = false)]
        public string DrugCode { get; set; }

        public List<DrugDosage> DrugDosageDetails { get; set; }
        public int DrugID { get; set; }

        [XML(XmlConversion = false)]
        public string DrugName { get; set; }
        public string DrugReminder { get; set; }

        public string Duration { get; set; }

        public int DurationId { get; set; }

        [XML(XmlConversion = false)]
        public int FavoriteId { get; set; }


        [XML(XmlConversion = false)]
        public string FavoriteName { get; set; }

        public string Frequency { get; set; }

        public int FrequencyId { get; set; }

        [XML(XmlConversion = false)]
        public bool FromFavorite { get; set; }

        [XML(XmlConversion = false)]
        public string Instructions { get; set; }

        public int InstructionsID { get; set; }

        [XML(XmlConversion = false)]
        public bool IsBatchWiseTracking { get; set; }

        public bool IsDispensed { get; set; }

        public bool IsSos_Prn { get; set; }

        public bool IsStopMedication { get; set; }

        public bool IsTapering { get; set; }

        public int PrescriptionDrugDetailID { get; set; }

        [XML(XmlConversion = false)]
        public int PrescriptionId { get; set; }

        public string PrescriptionNumber { get; set; }

        [XML(XmlConversion = false)]
        public string Route { get; set; }

        public int RouteID { get; set; }

        public string SpecialInstruction { get; set; }

        [XML(XmlConversion = false)]
        public decimal StandardPrice { get; set; }
        public int StopMedicatedUserId { get; set; }

        [XML(XmlConversion = false)]
        public int TaxGroupId { get; set; }
    }
}

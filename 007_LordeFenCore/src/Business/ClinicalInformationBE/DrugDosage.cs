/*
 * Describes one drug dosage line: drug id and name, and dosage, frequency and duration each held
 * as an id and as a text value. It also carries tapering text, an IsSos_Prn flag, an instruction,
 * the prescription number and detail id, and a RowStatus. Some properties use explicit private
 * backing fields and others are auto-properties; both kinds store and return the value unchecked.
 * The type implements IXMLDoc through two GetXML overloads, one taking an XmlNode and a ref
 * XmlDocument, the other a ref StringBuilder.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Text;
using System.Xml;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DrugDosage : IXMLDoc
    {
        public RowStatusMode RowStatus { get; set; }

        public int DrugId { get; set; }

        /// <summary>
        /// Properties tagged XML(XmlConversion = false), such as DrugName, are set apart from the
        /// untagged id properties DrugId, DrugDosageID, DosageID, FrequencyID and DurationID.
        /// </summary>
        [XML(XmlConversion = false)]
        public string DrugName { get; set; }

        private long _DrugDosageID;
        public long DrugDosageID
        {
            get { return _DrugDosageID; }
            set { _DrugDosageID = value; }
        }

        /// <summary>
        /// DosageID and Dosage are separate fields; setting one leaves the other unchanged, and the
        /// same holds for the frequency and duration pairs.
        /// </summary>
        private int _DosageID;
        public int DosageID
        {
            get { return _DosageID; }
            set { _DosageID = value; }
        }

        private string _Dosage;
        [XML(XmlConversion = false)]
        public string Dosage
        {
            get { return _Dosage; }
            set { _Dosage = value; }
        }

        private int _FrequencyID;
        public int FrequencyID
        {
            get
            {
                return _FrequencyID;
            }
            set
            {
                _FrequencyID = value;
            }
        }

        private string _Frequency;
        [XML(XmlConversion = false)]
        public string Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                _Frequency = value;
            }
        }

        private string _Duration;
        [XML(XmlConversion = false)]
        public string Duration
        {
            get
            {
                return _Duration;
            }
            set
            {
                _Duration = value;
            }
        }

        private int _DurationID ;
        public int DurationID
        {
            get
            {
                return _DurationID;
            }
            set
            {
                _DurationID = value;
            }
        }

        public int PrescriptionDetailId{ get; set; }
     


        [XML(XmlConversion = false)]
        public string Tapering { get; set; }

        [XML(XmlConversion = false)]
        public bool IsSos_Prn { get; set; }

        [XML(XmlConversion = false)]
        public string Instruction { get; set; }

        [XML(XmlConversion =false)]
        public string PrescriptionNumber { get; set; }
      

        public void GetXML(string propertyName, IGetXML iGetXMLData, System.Xml.XmlNode parentNode, ref System.Xml.XmlDocument xmlDoc)
        {
            throw new NotImplementedException();
        }

        public void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc)
        {
        }
    }
}

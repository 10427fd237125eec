/*
 * Maps one flat set of employee attributes read from JSON with Newtonsoft.Json into string
 * properties. The keys keep XML forms: two start with @xmlns:, the form Newtonsoft's XML-to-JSON
 * conversion gives namespace declaration attributes, and all others carry the d: prefix of element
 * names. Every value is a string, so numbers, dates and flags reach callers as raw text to be
 * parsed there. A key missing from the input simply leaves its property null.
 */
using Newtonsoft.Json;

namespace LordeFen.Core.Components.EmployeeImportBE
{
    /// <summary>
    /// Binding depends only on the text in each JsonProperty attribute, prefix included; a key
    /// spelled differently in the input, for example without d:, binds to nothing and the property
    /// stays null.
    /// </summary>
    public class MProperties
    {
        /// <summary>
        /// These two hold the namespace URIs declared on the source element rather than employee
        /// values, and the @ must stay in the key for them to bind.
        /// </summary>
        [JsonProperty(PropertyName = "@xmlns:m")]
        public string XmlnsM { get; set; }

        [JsonProperty(PropertyName = "@xmlns:d")]
        public string XmlnsD { get; set; }

        /// <summary>
        /// Each property pairs a C# name, made by dropping the colon from the key, with its
        /// prefixed JSON key; when adding a field keep both in step, since only the attribute
        /// string controls binding.
        /// </summary>
        [JsonProperty(PropertyName = "d:BaseSalaryCheck")]
        public string DBaseSalaryCheck { get; set; }

        [JsonProperty(PropertyName = "d:Mmid")]
        public string DMmid { get; set; }

        /// <summary>
        /// d:AdCreate, d:DomnCreate, d:PrtlCreate, d:LotCreate, d:LapCreate and d:DesCreate form a
        /// run of Create keys; like the rest they are strings, not booleans.
        /// </summary>
        [JsonProperty(PropertyName = "d:AdCreate")]
        public string DAdCreate { get; set; }

        [JsonProperty(PropertyName = "d:Age")]
        public string DAge { get; set; }

        [JsonProperty(PropertyName = "d:Mmname")]
        public string DMmname { get; set; }

        [JsonProperty(PropertyName = "d:DomnCreate")]
        public string DDomnCreate { get; set; }

        /// <summary>
        /// d:ExperienceAll, d:ExperienceIn and d:ExperienceOut are separate strings; no total is
        /// computed from the parts here.
        /// </summary>
        [JsonProperty(PropertyName = "d:ExperienceAll")]
        public string DExperienceAll { get; set; }

        [JsonProperty(PropertyName = "d:AllQualification")]
        public string DAllQualification { get; set; }

        [JsonProperty(PropertyName = "d:PrtlCreate")]
        public string DPrtlCreate { get; set; }

        [JsonProperty(PropertyName = "d:ExperienceIn")]
        public string DExperienceIn { get; set; }

        [JsonProperty(PropertyName = "d:LotCreate")]
        public string DLotCreate { get; set; }

        [JsonProperty(PropertyName = "d:ExperienceOut")]
        public string DExperienceOut { get; set; }

        [JsonProperty(PropertyName = "d:LapCreate")]
        public string DLapCreate { get; set; }

        [JsonProperty(PropertyName = "d:DesCreate")]
        public string DDesCreate { get; set; }

        [JsonProperty(PropertyName = "d:Pernr")]
        public string DPernr { get; set; }

        /// <summary>
        /// d:EmailId, d:Mail, d:Email and d:MEmail are four separate keys; each binds on its own
        /// and none falls back to another when absent.
        /// </summary>
        [JsonProperty(PropertyName = "d:EmailId")]
        public string DEmailId { get; set; }

        [JsonProperty(PropertyName = "d:EmpUsrid")]
        public string DEmpUsrid { get; set; }

        [JsonProperty(PropertyName = "d:Bukrs")]
        public string DBukrs { get; set; }

        [JsonProperty(PropertyName = "d:Werks")]
        public string DWerks { get; set; }

        [JsonProperty(PropertyName = "d:Persg")]
        public string DPersg { get; set; }

        [JsonProperty(PropertyName = "d:HighestQualification")]
        public string DHighestQualification { get; set; }

        [JsonProperty(PropertyName = "d:Persk")]
        public string DPersk { get; set; }

        [JsonProperty(PropertyName = "d:Btrtl")]
        public string DBtrtl { get; set; }

        [JsonProperty(PropertyName = "d:LastEmployer")]
        public string DLastEmployer { get; set; }

        [JsonProperty(PropertyName = "d:Abkrs")]
        public string DAbkrs { get; set; }

        /// <summary>
        /// d:Kostl comes with d:KostlDatbi, d:KostlDatab, d:KostlLock and later d:KostlText, and
        /// the d:Prctr group further down repeats the same five-key pattern; each member is read
        /// alone with no check that the set is complete.
        /// </summary>
        [JsonProperty(PropertyName = "d:Kostl")]
        public string DKostl { get; set; }

        [JsonProperty(PropertyName = "d:KostlDatbi")]
        public string DKostlDatbi { get; set; }

        [JsonProperty(PropertyName = "d:KostlDatab")]
        public string DKostlDatab { get; set; }

        [JsonProperty(PropertyName = "d:KostlLock")]
        public string DKostlLock { get; set; }

        [JsonProperty(PropertyName = "d:Plans")]
        public string DPlans { get; set; }

        [JsonProperty(PropertyName = "d:Stell")]
        public string DStell { get; set; }

        [JsonProperty(PropertyName = "d:Orgeh")]
        public string DOrgeh { get; set; }

        /// <summary>
        /// d:Ename and the name-part keys that follow bind independently, so nothing here builds
        /// one from the others or checks that they agree.
        /// </summary>
        [JsonProperty(PropertyName = "d:Ename")]
        public string DEname { get; set; }

        /// <summary>
        /// Several codes have a matching Text key, such as d:PersgText, d:PerskText and d:AbkrsText
        /// here and d:WerksText and others below; code and text are separate strings, so one may be
        /// present without the other.
        /// </summary>
        [JsonProperty(PropertyName = "d:PersgText")]
        public string DPersgText { get; set; }

        [JsonProperty(PropertyName = "d:PerskText")]
        public string DPerskText { get; set; }

        [JsonProperty(PropertyName = "d:AbkrsText")]
        public string DAbkrsText { get; set; }

        [JsonProperty(PropertyName = "d:Vorna")]
        public string DVorna { get; set; }

        [JsonProperty(PropertyName = "d:Midnm")]
        public string DMidnm { get; set; }

        [JsonProperty(PropertyName = "d:Nachn")]
        public string DNachn { get; set; }

        [JsonProperty(PropertyName = "d:Lnamr")]
        public string DLnamr { get; set; }

        [JsonProperty(PropertyName = "d:Fnamr")]
        public string DFnamr { get; set; }

        [JsonProperty(PropertyName = "d:Rufnm")]
        public string DRufnm { get; set; }

        [JsonProperty(PropertyName = "d:WerksText")]
        public string DWerksText { get; set; }

        [JsonProperty(PropertyName = "d:BtrtlText")]
        public string DBtrtlText { get; set; }

        [JsonProperty(PropertyName = "d:OrgehText")]
        public string DOrgehText { get; set; }

        [JsonProperty(PropertyName = "d:KostlText")]
        public string DKostlText { get; set; }

        [JsonProperty(PropertyName = "d:PlansText")]
        public string DPlansText { get; set; }

        [JsonProperty(PropertyName = "d:Mail")]
        public string DMail { get; set; }

        [JsonProperty(PropertyName = "d:Email")]
        public string DEmail { get; set; }

        /// <summary>
        /// d:Mob and d:OpMob are independent strings with no format check; whatever text the input
        /// holds is kept as it is.
        /// </summary>
        [JsonProperty(PropertyName = "d:Mob")]
        public string DMob { get; set; }

        [JsonProperty(PropertyName = "d:OpMob")]
        public string DOpMob { get; set; }

        [JsonProperty(PropertyName = "d:Land")]
        public string DLand { get; set; }

        [JsonProperty(PropertyName = "d:Ip")]
        public string DIp { get; set; }

        /// <summary>
        /// d:L1, d:L1Fname, d:L1Lname and later d:L2 are plain strings; no link to another record
        /// is resolved here.
        /// </summary>
        [JsonProperty(PropertyName = "d:L1")]
        public string DL1 { get; set; }

        [JsonProperty(PropertyName = "d:ManagerUsrid")]
        public string DManagerUsrid { get; set; }

        [JsonProperty(PropertyName = "d:L1Fname")]
        public string DL1Fname { get; set; }

        [JsonProperty(PropertyName = "d:L1Lname")]
        public string DL1Lname { get; set; }

        [JsonProperty(PropertyName = "d:MEmail")]
        public string DMEmail { get; set; }

        [JsonProperty(PropertyName = "d:Natio")]
        public string DNatio { get; set; }

        [JsonProperty(PropertyName = "d:LandText")]
        public string DLandText { get; set; }

        [JsonProperty(PropertyName = "d:LDay")]
        public string DLDay { get; set; }

        [JsonProperty(PropertyName = "d:Abrsp")]
        public string DAbrsp { get; set; }

        [JsonProperty(PropertyName = "d:Istat")]
        public string DIstat { get; set; }

        [JsonProperty(PropertyName = "d:Sprsl")]
        public string DSprsl { get; set; }

        [JsonProperty(PropertyName = "d:GroupBukrs")]
        public string DGroupBukrs { get; set; }

        [JsonProperty(PropertyName = "d:EmerCont")]
        public string DEmerCont { get; set; }

        [JsonProperty(PropertyName = "d:Massn")]
        public string DMassn { get; set; }

        [JsonProperty(PropertyName = "d:Mgtxt")]
        public string DMgtxt { get; set; }

        [JsonProperty(PropertyName = "d:CompText")]
        public string DCompText { get; set; }

        /// <summary>
        /// Date-named keys such as d:Hiredate, d:TermiDate, d:EffDt and d:Dob stay strings, so a
        /// caller must parse them in the source's own format; an empty or malformed value only
        /// fails at that later parse.
        /// </summary>
        [JsonProperty(PropertyName = "d:Hiredate")]
        public string DHiredate { get; set; }

        [JsonProperty(PropertyName = "d:TermiDate")]
        public string DTermiDate { get; set; }

        [JsonProperty(PropertyName = "d:Gesch")]
        public string DGesch { get; set; }

        [JsonProperty(PropertyName = "d:EffDt")]
        public string DEffDt { get; set; }

        [JsonProperty(PropertyName = "d:Dob")]
        public string DDob { get; set; }

        [JsonProperty(PropertyName = "d:BldGrp")]
        public string DBldGrp { get; set; }

        [JsonProperty(PropertyName = "d:Title")]
        public string DTitle { get; set; }

        [JsonProperty(PropertyName = "d:Pin")]
        public string DPin { get; set; }

        /// <summary>
        /// Flag-like keys such as d:AdFlag, d:ActFlg, d:LoginEnable and d:Lock are strings, not
        /// bool, so tests on them compare text.
        /// </summary>
        [JsonProperty(PropertyName = "d:AdFlag")]
        public string DAdFlag { get; set; }

        [JsonProperty(PropertyName = "d:Prctr")]
        public string DPrctr { get; set; }

        [JsonProperty(PropertyName = "d:PrctrDatbi")]
        public string DPrctrDatbi { get; set; }

        [JsonProperty(PropertyName = "d:PrctrDatab")]
        public string DPrctrDatab { get; set; }

        [JsonProperty(PropertyName = "d:PrctrLock")]
        public string DPrctrLock { get; set; }

        [JsonProperty(PropertyName = "d:PrctrText")]
        public string DPrctrText { get; set; }

        [JsonProperty(PropertyName = "d:Verapc")]
        public string DVerapc { get; set; }

        [JsonProperty(PropertyName = "d:Verak")]
        public string DVerak { get; set; }

        [JsonProperty(PropertyName = "d:VerakUser")]
        public string DVerakUser { get; set; }

        [JsonProperty(PropertyName = "d:Prefix")]
        public string DPrefix { get; set; }

        [JsonProperty(PropertyName = "d:Pwd")]
        public string DPwd { get; set; }

        [JsonProperty(PropertyName = "d:ActFlg")]
        public string DActFlg { get; set; }

        [JsonProperty(PropertyName = "d:LoginEnable")]
        public string DLoginEnable { get; set; }

        /// <summary>
        /// d:PrimaryOrg, d:Bu, d:Bunit and d:Sbunit are distinct keys; nothing here treats one as a
        /// default for another.
        /// </summary>
        [JsonProperty(PropertyName = "d:PrimaryOrg")]
        public string DPrimaryOrg { get; set; }

        [JsonProperty(PropertyName = "d:Bu")]
        public string DBu { get; set; }

        [JsonProperty(PropertyName = "d:Lev")]
        public string DLev { get; set; }

        [JsonProperty(PropertyName = "d:EpFl")]
        public string DEpFl { get; set; }

        [JsonProperty(PropertyName = "d:EpIn")]
        public string DEpIn { get; set; }

        /// <summary>
        /// d:PmRating, d:PmRating1 and d:PmRating2 are three distinct keys; adding another would
        /// need its own property and attribute.
        /// </summary>
        [JsonProperty(PropertyName = "d:PmRating")]
        public string DPmRating { get; set; }

        [JsonProperty(PropertyName = "d:PmRating1")]
        public string DPmRating1 { get; set; }

        [JsonProperty(PropertyName = "d:PmRating2")]
        public string DPmRating2 { get; set; }

        [JsonProperty(PropertyName = "d:Lang")]
        public string DLang { get; set; }

        [JsonProperty(PropertyName = "d:ZfunctionText")]
        public string DZfunctionText { get; set; }

        [JsonProperty(PropertyName = "d:BukrsText")]
        public string DBukrsText { get; set; }

        [JsonProperty(PropertyName = "d:JobText")]
        public string DJobText { get; set; }

        [JsonProperty(PropertyName = "d:L2")]
        public string DL2 { get; set; }

        [JsonProperty(PropertyName = "d:HrFac")]
        public string DHrFac { get; set; }

        [JsonProperty(PropertyName = "d:PrimaryDomain")]
        public string DPrimaryDomain { get; set; }

        [JsonProperty(PropertyName = "d:SecRole")]
        public string DSecRole { get; set; }

        /// <summary>
        /// d:OrgCode is separate from d:Orgeh and d:Bukrs above; each binds only from its own key.
        /// </summary>
        [JsonProperty(PropertyName = "d:OrgCode")]
        public string DOrgCode { get; set; }

        [JsonProperty(PropertyName = "d:Resig")]
        public string DResig { get; set; }

        [JsonProperty(PropertyName = "d:Aedtm")]
        public string DAedtm { get; set; }

        [JsonProperty(PropertyName = "d:Sepra")]
        public string DSepra { get; set; }

        [JsonProperty(PropertyName = "d:Reliv")]
        public string DReliv { get; set; }

        [JsonProperty(PropertyName = "d:Lock")]
        public string DLock { get; set; }

        [JsonProperty(PropertyName = "d:Massg")]
        public string DMassg { get; set; }

        [JsonProperty(PropertyName = "d:Funkt")]
        public string DFunkt { get; set; }

        /// <summary>
        /// d:Dat34 keeps its digits in the C# name DDat34; renaming the property is harmless, but
        /// the attribute string must stay as it is.
        /// </summary>
        [JsonProperty(PropertyName = "d:Dat34")]
        public string DDat34 { get; set; }

        [JsonProperty(PropertyName = "d:GmoPes")]
        public string DGmoPes { get; set; }

        [JsonProperty(PropertyName = "d:DateConfirm")]
        public string DDateConfirm { get; set; }

        [JsonProperty(PropertyName = "d:PesExpactuser")]
        public string DPesExpactuser { get; set; }

        [JsonProperty(PropertyName = "d:Maternity")]
        public string DMaternity { get; set; }

        [JsonProperty(PropertyName = "d:Bunit")]
        public string DBunit { get; set; }

        [JsonProperty(PropertyName = "d:Sbunit")]
        public string DSbunit { get; set; }

        /// <summary>
        /// d:Jobfamily and d:FuncArea each pair with a Name key rather than a Text key, so code
        /// that matches codes to labels must check both suffixes.
        /// </summary>
        [JsonProperty(PropertyName = "d:Jobfamily")]
        public string DJobfamily { get; set; }

        [JsonProperty(PropertyName = "d:JobfamilyName")]
        public string DJobfamilyName { get; set; }

        [JsonProperty(PropertyName = "d:FuncArea")]
        public string DFuncArea { get; set; }

        [JsonProperty(PropertyName = "d:FuncAreaName")]
        public string DFuncAreaName { get; set; }

        [JsonProperty(PropertyName = "d:Ccdate")]
        public string DCcdate { get; set; }

        /// <summary>
        /// d:ResigDate sits apart from d:Resig above; both are strings and are read independently.
        /// </summary>
        [JsonProperty(PropertyName = "d:ResigDate")]
        public string DResigDate { get; set; }

        [JsonProperty(PropertyName = "d:Pancard")]
        public string DPancard { get; set; }

        [JsonProperty(PropertyName = "d:PaBuorg")]
        public string DPaBuorg { get; set; }

        /// <summary>
        /// d:MisCountry is the last key mapped; under Newtonsoft's default handling, any further
        /// keys in the input are ignored on deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "d:MisCountry")]
        public string DMisCountry { get; set; }
    }
}

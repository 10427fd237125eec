namespace LordeFen.Web.Pages.Pages.Safety.Hira
{
    // The kind of a control measure as HiraDB.GetHiraControlMeasures reads it: 1 available, 2 additional.
    public enum ControlMeasureType : short { Available = 1, Additional = 2 }
}

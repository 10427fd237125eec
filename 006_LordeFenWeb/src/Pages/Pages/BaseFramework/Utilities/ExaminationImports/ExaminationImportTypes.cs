namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    // A two-part answer of the import handlers: a message and its workbook (or other value).
    public class Id<TId, TValue>
    {
        public Id(TId id, TValue value)
        {
            this.id = id;
            this.value = value;
        }

        public TId id { get; }

        public TValue value { get; }
    }
}

namespace LordeFen.Web.Properties
{
    // The project resources the examination import reads; their texts are not in this repository.
    internal static class Resources
    {
        internal const string AddDoctor = "";
    }
}

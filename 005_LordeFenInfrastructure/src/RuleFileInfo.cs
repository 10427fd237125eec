/// <summary>
/// A rule file of the rules folder, as listed on the rule management screen.
/// </summary>
public class RuleFileInfo
{
    public string FileName { get; set; }
    public DateTime LastModified { get; set; }
    public long FileSize { get; set; }
}

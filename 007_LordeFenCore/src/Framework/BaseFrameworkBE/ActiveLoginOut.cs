/*
 * Pairs a login's unique id with a flag for whether that login is active.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
  public class ActiveLoginOut
  {
    private string _UniqueId;

    public string UniqueId
    {
      get { return _UniqueId; }
      set { _UniqueId = value; }
    }

    public bool IsActiveLogin { get; set; }
  }
}

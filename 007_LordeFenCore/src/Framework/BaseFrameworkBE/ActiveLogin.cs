/*
 * Holds one active login as a user id, organisation id, unique id and device token. Every property
 * simply reads or writes its value.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
  public class ActiveLogin
  {
    private long _UserId;
    private Int32 _OrgId;
    private string _UniqueId;

    public long UserId
    {
      get
      {
        return _UserId;
      }

      set
      {
        this._UserId = value;
      }
    }

    public int OrgId
    {
      get
      {
        return _OrgId;
      }

      set
      {
        this._OrgId = value;
      }
    }

    public string UniqueId
    {
      get
      {
        return _UniqueId;
      }

      set
      {
        this._UniqueId = value;
      }
    }

    /// <summary>
    /// An auto-property, unlike the others, and null until set.
    /// </summary>
    public string DeviceToken { get; set; }
  }
}

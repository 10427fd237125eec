/*
 * Holds lookup context built from a TableEnum value and a SourceTypeMasterEnums value. It adds a
 * screen name, table row id, field name, source code name, message string and organisation id,
 * plus a flag. Each property reads or writes one private field.
 */
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Core.Framework.UtilityBE
{
  public class CommonUtility
  {
    /// <summary>
    /// Until set, both enum fields hold their type's zero value, which need not be a named member.
    /// </summary>
    TableEnum _tblEnum;
    SourceTypeMasterEnums _tblSrcEnum;

    string _screenName;
    long _tableRowId;
    string _fieldName;
    bool _isSceenNameReturn;
    string _sourceCodeName;
    string _messageString;
    int _orgId;

    public TableEnum TableEnumValue
    {
      get
      {
        return (this._tblEnum);
      }

      set
      {
        this._tblEnum = value;
      }
    }

    public SourceTypeMasterEnums SourceTypeMasterEnumValue
    {
      get
      {
        return (this._tblSrcEnum);
      }

      set
      {
        this._tblSrcEnum = value;
      }
    }

    /// <summary>
    /// This property is spelled ScreeName and backed by _screenName. Code that binds by name must
    /// use that exact spelling.
    /// </summary>
    public string ScreeName
    {
      get
      {
        return (this._screenName);
      }

      set
      {
        this._screenName = value;
      }
    }

    public long TableRowId
    {
      get
      {
        return (this._tableRowId);
      }

      set
      {
        this._tableRowId = value;
      }
    }

    public string FieldName
    {
      get
      {
        return (this._fieldName);
      }

      set
      {
        this._fieldName = value;
      }
    }

    /// <summary>
    /// Backed by _isSceenNameReturn and defaults to false.
    /// </summary>
    public bool IsScreenNameReturn
    {
      get
      {
        return (this._isSceenNameReturn);
      }

      set
      {
        this._isSceenNameReturn = value;
      }
    }

    public string SourceCodeName
    {
      get
      {
        return (this._sourceCodeName);
      }

      set
      {
        this._sourceCodeName = value;
      }
    }

    public string MessageString
    {
      get
      {
        return (this._messageString);
      }

      set
      {
        this._messageString = value;
      }
    }

    public int OrgId
    {
      get
      {
        return (this._orgId);
      }

      set
      {
        this._orgId = value;
      }
    }
  }
}

/*
 * Mutable struct pairing a result field name and a field name with a boxed value.
 */
using System;

namespace LordeFen.Core.Application.SearchBE;

public struct EmployeeSearchResult
{
    public string ResultFieldName;
    public string FieldName;
    public Object Value;
}

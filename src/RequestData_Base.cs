/*
 * Declares an empty class that the runtime may serialize, with no fields of its own.
 */
using System;

/// <summary>
/// Nothing is written when serialized, since the class declares no fields.
/// </summary>
[Serializable]
public class RequestData_Base
{
}

/*
 * Term-level field kinds, numbered 1 through 19 with no gaps. None is 0, which is the value an
 * unassigned field of this type holds.
 */
namespace JaldeNia.CAT.FlatTermbases;

using System;

public enum FlatTbTermFieldType
{
    None = 0,
    Text = 1,
    Id = 2,
    Status = 3,
    Forbidden = 4,
    MatchingMode = 5,
    Case = 6,
    Note = 7,
    Example = 8,
    CreatedBy = 9,
    CreationDate = 10,
    ModifiedBy = 11,
    ModificationDate = 12,
    Gender = 13,
    Number = 14,
    Pos = 15,
    CompositeOptions = 16,
    Preferred = 17,
    Type = 18,
    ShortTranslation = 19,
}

/*
 * Entry-level field kinds of a flat termbase. None is 0, Id through Url run 1 to 14, and Other
 * stands apart at 255.
 */
namespace JaldeNia.CAT.FlatTermbases;


public enum FlatTbEntryFieldType
{
    None = 0,
    Id = 1,
    Subject = 2,
    Domain = 3,
    Client = 4,
    Project = 5,
    CreationDate = 6,
    CreatedBy = 7,
    ModificationDate = 8,
    ModifiedBy = 9,
    Note = 10,
    Image = 11,
    ImageCaption = 12,
    Definition = 13,
    Url = 14,
    Other = 255,
}

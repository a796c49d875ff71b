/*
 * Failure reasons for free-format Excel termbases. None (0) names no error.
 */
namespace JaldeNia.CAT.FlatTermbases;

public enum FreeFormatExcelFlatTbErrorCode
{
    None = 0,
    CouldNotSaveFile = 1,
    InvalidFirstWorksheet = 2,
    NoWorksheets = 3,
    TooFewColumns = 4,
    TooFewRows = 5,
    FileDoesNotExist = 6,
    TermMissing = 7,
}

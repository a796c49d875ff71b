/*
 * Error codes for Memsource Excel termbases. They span file and worksheet checks, language
 * structure, the Exact column, term content and saving; None (0) names no error.
 */
namespace JaldeNia.CAT.Memsource;


public enum MemsourceExcelFlatTbErrorCode
{
    None = 0,
    OriginalDataChanged = 1,
    CouldNotSaveFile = 2,
    InvalidFirstWorksheet = 3,
    NoWorksheets = 4,
    TooFewColumns = 5,
    TooFewRows = 6,
    FileDoesNotExist = 7,
    InvalidFileStructure = 8,
    TermMissing = 9,
    IncorrectLanguageLevelStructure = 10,
    IncorrectLanguageCode = 11,
    TooFewLanguages = 12,
    ExactColumnMissing = 13,
}

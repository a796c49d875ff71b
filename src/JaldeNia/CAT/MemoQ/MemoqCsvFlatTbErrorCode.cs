/*
 * Error codes for memoQ CSV termbases. They cover file access, CSV shape, entry and language
 * structure, and saving; None is 0.
 */
namespace JaldeNia.CAT.MemoQ;


public enum MemoqCsvFlatTbErrorCode
{
    None = 0,
    IncorrectCsvColumnCount = 1,
    OriginalDataChanged = 2,
    CouldNotSaveFile = 3,
    TermInfoMissing = 4,
    EntryIdMissing = 5,
    IncorrectCsvStructure = 6,
    TermMissing = 7,
    IncorrectLanguageLevelStructure = 8,
    IncorrectLanguageCode = 9,
    FileDoesNotExist = 10,
    FileEmpty = 11,
    NoEntryRows = 12,
}

/*
 * Result of loading morphology suggestions. Values start at 1, so 0 matches no member.
 */
namespace TME;


public enum LoadMorphologySuggestionsResult
{
    Success = 1,
    Cancel = 2,
    MorpherQuotaExceeded = 3,
    MorpherInvalidUser = 4,
}

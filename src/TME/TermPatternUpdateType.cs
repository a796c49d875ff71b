/*
 * Origin of a term pattern: initial, suggested or user-supplied. InitialPattern is 0.
 */
namespace TME;


public enum TermPatternUpdateType
{
    InitialPattern = 0,
    SuggestedPattern = 1,
    UserPattern = 2,
}

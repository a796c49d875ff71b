/*
 * Pattern origin split by update or no update. InitialPattern stays 0, as in
 * TermPatternUpdateType.
 */
namespace TME;


public enum TermPatternUpdateTypeEx
{
    InitialPattern = 0,
    SuggestedPatternUpdate = 1,
    SuggestedPatternNoUpdate = 2,
    UserPatternUpdate = 3,
    UserPatternNoUpdate = 4,
}

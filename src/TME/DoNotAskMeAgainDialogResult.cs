/*
 * Whether to answer silently yes or no, or to ask, optionally defaulting either way.
 */
namespace TME;


public enum DoNotAskMeAgainDialogResult
{
    None = 0,
    SilentYes = 1,
    SilentNo = 2,
    Ask = 3,
    AskDefaultYes = 4,
    AskDefaultNo = 5,
}

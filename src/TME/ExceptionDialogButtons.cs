/*
 * Button sets for an exception dialog. AbortIgnore is 0 and is therefore the default.
 */
namespace TME;


public enum ExceptionDialogButtons
{
    AbortIgnore = 0,
    OK = 1,
}

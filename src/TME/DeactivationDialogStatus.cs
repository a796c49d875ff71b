/*
 * Result of the deactivation dialog: success, failure, error, or None (0).
 */
namespace TME;


public enum DeactivationDialogStatus
{
    None = 0,
    DeactivationSuccessful = 1,
    DeactivationFailed = 2,
    DeactivationError = 3,
}

/*
 * Registration dialog result: successful, exit application, or None (0).
 */
namespace TME;


public enum RegistrationDialogStatus
{
    None = 0,
    RegistrationSuccessful = 1,
    ExitApplication = 2,
}

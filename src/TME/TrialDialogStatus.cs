/*
 * Trial dialog result: exit, continue evaluating, registered, or None (0).
 */
namespace TME;


public enum TrialDialogStatus
{
    None = 0,
    ExitApplication = 1,
    ContinueEvaluation = 2,
    RegistrationSuccessful = 3,
}

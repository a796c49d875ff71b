/*
 * License check outcome: exit, licensed, or show the trial or registration dialog.
 */
namespace TME;


public enum LicenseCheckerStatus
{
    None = 0,
    ExitApplication = 1,
    LicenseOk = 2,
    ShowTrialDialogue = 3,
    ShowRegistrationDialogue = 4,
}

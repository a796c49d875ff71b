/*
 * Whether the license activator runs activation (0, the default) or deactivation.
 */
namespace TME;


public enum TroubleshooterLicActivatorMode
{
    LicenseActivation = 0,
    LicenseDeactivation = 1,
}

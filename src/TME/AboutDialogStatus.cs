/*
 * Outcome reported by the about dialog: activated, deactivated, or None (0).
 */
namespace TME;


public enum AboutDialogStatus
{
    None = 0,
    Deactivated = 1,
    Activated = 2,
}

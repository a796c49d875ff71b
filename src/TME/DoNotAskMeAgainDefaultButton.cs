/*
 * Default button of a do-not-ask-again prompt: Yes, No, Cancel or None.
 */
namespace TME;


public enum DoNotAskMeAgainDefaultButton
{
    None = 0,
    Yes = 1,
    No = 2,
    Cancel = 3,
}

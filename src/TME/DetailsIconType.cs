/*
 * Which details icon to show, plain or with an exclamation, or None.
 */
namespace TME;


public enum DetailsIconType
{
    None = 0,
    Details = 1,
    DetailsWithExclamation = 2,
}

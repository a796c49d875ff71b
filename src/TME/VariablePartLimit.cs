/*
 * Unit of a variable-part limit: characters (0, the default) or percentage.
 */
namespace TME;


public enum VariablePartLimit
{
    Characters = 0,
    Percentage = 1,
}

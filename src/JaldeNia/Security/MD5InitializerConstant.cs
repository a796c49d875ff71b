/*
 * Starting values of the four MD5 state words A to D, held as unsigned 32-bit members.
 */
namespace JaldeNia.Security
{
    internal enum MD5InitializerConstant : uint
    {
        A = 1732584193u,
        B = 4023233417u,
        C = 2562383102u,
        D = 271733878u
    }
}

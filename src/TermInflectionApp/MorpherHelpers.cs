/*
 * Turns a WebException from an HTTP call into the error code enum: protocol errors with particular
 * HTTP status codes map to specific codes, and every other case yields None.
 */
using System.Net;

namespace TermInflectionApp
{
    public static class MorpherHelpers
    {
        public static JaldeNia.Morphology.Morpher.MorpherErrorCode WebExceptionErrorToMorpherErrorCode(WebException ex)
        {
            // A null exception returns None instead of throwing.
            if (ex == null)
                return JaldeNia.Morphology.Morpher.MorpherErrorCode.None;

            // Only protocol errors carry a server status code; timeouts, connection failures and
            // other statuses fall through to None.
            if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                // The `as` cast gives null when the response is not an HTTP response, which also
                // ends in None.
                HttpWebResponse resp = ex.Response as HttpWebResponse;

                if (resp != null)
                {
                    int statusCode = (int)resp.StatusCode;
                    switch (statusCode)
                    {
                        case 400:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.NoTermSpecified;
                        // 401 and 499 only break out of the switch, so they return None, the same
                        // as any unlisted status such as 404.
                        case 401:
                        case 499:
                            break;
                        case 402:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.PaymentExpected;
                        case 403:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.IpBlocked;
                        case 495:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.NumeralNotSupported;
                        case 496:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.NoRussianWords;
                        case 497:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.WrongUserTokenFormat;
                        case 498:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.WrongUserToken;
                        case 500:
                            return JaldeNia.Morphology.Morpher.MorpherErrorCode.ServerError;
                        default:
                            break;
                    }
                }
            }

            // Shared fallback for every case that was not mapped above.
            return JaldeNia.Morphology.Morpher.MorpherErrorCode.None;
        }
    }
}

/*
 * Translates a failed web request into the morphology library's error code. Only HTTP protocol
 * errors with a recognised status code map to a specific code; everything else, including a null
 * exception, yields None.
 */
using System.Net;
using JaldeNia.Morphology;
using Morpher = JaldeNia.Morphology.Morpher;

namespace TME {
	public static class MorpherHelpers {
		public static Morpher.MorpherErrorCode WebExceptionErrorToMorpherErrorCode(WebException ex) {
			if (ex == null) return Morpher.MorpherErrorCode.None;
			if (ex.Status == WebExceptionStatus.ProtocolError) {
				if (ex.Response is HttpWebResponse response) {
					// The status is cast to int so that nonstandard values such as 495 to 498 can
					// be matched; an unlisted status, e.g. 404, falls through to None.
					switch ((int)response.StatusCode) {
						case 400:
							return Morpher.MorpherErrorCode.NoTermSpecified;
						case 402:
							return Morpher.MorpherErrorCode.PaymentExpected;
						case 403:
							return Morpher.MorpherErrorCode.IpBlocked;
						case 495:
							return Morpher.MorpherErrorCode.NumeralNotSupported;
						case 496:
							return Morpher.MorpherErrorCode.NoNativeWords;
						case 497:
							return Morpher.MorpherErrorCode.WrongUserTokenFormat;
						case 498:
							return Morpher.MorpherErrorCode.WrongUserToken;
						case 500:
							return Morpher.MorpherErrorCode.ServerError;
					}
				}
			}
			return Morpher.MorpherErrorCode.None;
		}
	}
}

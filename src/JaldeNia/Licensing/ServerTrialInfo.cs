/*
 * Holds trial details as plain nullable strings; the expiration date is not parsed here.
 */
namespace JaldeNia.Licensing
{
    public class ServerTrialInfo
    {
        #region Properties
        public string? ProductId { get; set; }
        public string? SystemId { get; set; }
        public string? TrialExpirationDate { get; set; }
        public string? TrialCode { get; set; }
        #endregion
    }
}

namespace JaldeNia.Morphology.Morpher
{
    /// <summary>
    /// None is zero, so a default value means no failure was recorded.
    /// </summary>
    public enum MorpherFailureReason
    {
        None,
        QuotaExceeded,
        InvalidUser
    }

    public enum MorpherLanguage
    { 
        Russian,
        Ukrainian,
        Kazakh
    }
}

/*
 * Internal outcome of checking an OpenAI API key. Success is 0 and is therefore the default.
 */
namespace TME;


internal enum OpenAiApiKeyCheckStatus
{
    Success = 0,
    Blank = 1,
    NotChangedFromStub = 2,
    IncorrectlyCopiedKey = 3,
}

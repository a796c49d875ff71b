/*
 * Events raised while loading morphology: progress, term processed, skipped, ignored, or a
 * non-critical exception.
 */
namespace TME;

using System;

public enum LoadMorphologyProgressEvent
{
    Progress = 0,
    ProcessingTerm = 1,
    TermSkipped = 2,
    TermInIgnoreList = 3,
    NonCriticalException = 4,
}

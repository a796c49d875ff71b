/*
 * A run in the morphology viewer that reports whether it is spacing.
 */
namespace TME;


public interface IMorphologyViewerRun
{
    bool IsSpacing();
}

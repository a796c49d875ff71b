using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region private classes

        /// <summary>
        /// Notes which panels of the editor should be shown, and which should not.
        /// </summary>
        private class EditorPanelInfo
        {
            /// <summary>
            /// Show appears to gate the whole editor, with the other flags choosing single panels.
            /// </summary>
            public bool Show { get; set; }
            public bool ShowMultiWordEditor { get; set; }
            public bool ShowDatabaseSuggestion { get; set; }
            public bool ShowMorpherSuggestion { get; set; }
            public bool ShowHunspellSuggestion { get; set; }
            public bool ShowAcronymSuggestion { get; set; }
            public bool ShowAiSuggestion { get; set; }
        }
        /// <summary>
        /// This immutable structure holds information about ratio of the main window width
        /// to the left panel width, so that the splitter distance can be restored for
        /// another width of the main window.
        /// </summary>
        private struct SplitterDistanceRestoreInfo
        {
            /// <summary>
            /// Gets a width of the form at the time of this information creation.
            /// </summary>
            public int FormWidth { get; private set; }
            /// <summary>
            /// Gets a splitter position at the time of this information creation.
            /// </summary>
            public int SplitterDistance { get; private set; }
            /// <summary>
            /// Gets a ratio of a form width to the splitter distance at the time of this
            /// information creation. This ratio is computed in the way to give an
            /// opportunity to restore the splitter distance by a form width later.
            /// </summary>
            public float SplitterDistanceRatio { get; private set; }
            /// <summary>
            /// Creates an instance of this class, and caches the ratio.
            /// </summary>
            /// <param name="formWidth">A form width to restore splitter distance.</param>
            /// <param name="splitterDistance">A splitter distance to restore.</param>
            /// <exception cref="ArgumentOutOfRangeException">
            /// If any parameter is negative.
            /// </exception>
            public SplitterDistanceRestoreInfo(int formWidth, int splitterDistance)
            {
                // Negative widths are rejected so that the ratio, when computed, is never
                // negative.
                if (formWidth < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(formWidth));
                }
                if (splitterDistance < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(splitterDistance));
                }
                FormWidth = formWidth;
                SplitterDistance = splitterDistance;
                // A zero distance would divide by zero, so the ratio stays 0 and the value reads
                // as empty.
                if (splitterDistance == 0)
                {
                    // A special case, when ratio can not be computed, because the main
                    // window's left panel hasn't been shown yet.
                    SplitterDistanceRatio = 0;
                }
                else
                {
                    // The ratio is form width over splitter distance, not the reverse, so
                    // restoring divides by it; 1000 and 250 give 4.0.
                    SplitterDistanceRatio =
                        (float)formWidth / (float)splitterDistance;
                }
            }
            /// <summary>
            /// Gets a value indicating whether this value is equal to Empty.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // Any zero field marks the value as empty, so a zero form width with a nonzero
                    // distance counts as empty too.
                    return (FormWidth == 0) || (SplitterDistance == 0) ||
                        (SplitterDistanceRatio == 0);
                }
            }
            /// <summary>
            /// Creates an empty instance. It's used by the property "Empty".
            /// </summary>
            public SplitterDistanceRestoreInfo()
            {
                // Explicit zeroing matches the default struct value, so
                // default(SplitterDistanceRestoreInfo) and Empty behave alike.
                FormWidth = 0;
                SplitterDistance = 0;
                SplitterDistanceRatio = 0;
            }
            /// <summary>
            /// Gets an empty instance.
            /// </summary>
            public static SplitterDistanceRestoreInfo Empty
            {
                get
                {
                    return new SplitterDistanceRestoreInfo();
                }
            }
            /// <summary>
            /// Gets a corresponding splitter distance for the form width given.
            /// </summary>
            /// <param name="formWidth">A form width to restore the splitter distance
            /// for.</param>
            /// <returns>A splitter distance advised for the form width given.</returns>
            public int GetSplitterDistanceToRestore(int formWidth)
            {
                // An unchanged width returns the stored distance exactly, so a round trip never
                // drifts by a pixel from float rounding.
                if (formWidth == FormWidth)
                {
                    return SplitterDistance;
                }
                // A zero ratio would make the division yield infinity, so this returns 0 instead;
                // callers must treat 0 as "no advice", not as a real position.
                if (SplitterDistanceRatio == 0)
                {
                    // A special case, when the distance is unknown.
                    return 0;
                }
                // Inverse of the stored ratio: form 1000 with splitter 250 gives ratio 4, so a
                // form of 1200 yields 300. The cast truncates toward zero.
                return (int)(formWidth / SplitterDistanceRatio);
            }
        }

        #endregion
    }
}

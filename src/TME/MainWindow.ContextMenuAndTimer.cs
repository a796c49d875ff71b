/*
 * Drives the term grid's context menu and a one-shot timer. When the menu opens, it builds a map
 * from tag keys to labels for the matching modes the selected terms allow, with labels chosen by
 * the termbase's CAT tool. It then shows those items, manages the separator at position 2, and
 * hides every tagged item missing from the map. A click on a tagged item works out the allowed
 * modes again and applies the chosen mode only if it is still allowed. The timer tick checks the
 * license once, then either closes the window or updates the registration status and checks for
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.CAT.FlatTermbases;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region Methods and functions

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no termbase manager the menu still opens, unchanged, because the event is not
            // cancelled.
            if (this._termbaseManager == null)
                return;

            if (!this.HasSelectedTerms())
            {
                // Cancelling here stops the menu from appearing at all when no term is selected.
                e.Cancel = true;
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = this.GetSelectedTerms();
            List<FlatTbMatchingMode> selectableMatchingModes = this.GetSelectableMatchingModes(selectedTerms);

            TermAppCatTool cat = this._termbaseManager.CatTool;

            // Keyed by item tag, so a mode listed twice still gives one entry. The keys also serve
            // as the set of tagged items allowed to stay visible.
            var menuItems = new Dictionary<string, string>();
            foreach (var mode in selectableMatchingModes)
            {
                switch (mode)
                {
                    case FlatTbMatchingMode.Custom:
                        menuItems[MatchingModeCustomKey] = cat == TermAppCatTool.MemoQ ? Properties.Resources.PatternMatchingMode_Memoq_Custom : Properties.Resources.PatternMatchingMode_Memsource_Custom;
                        break;
                    case FlatTbMatchingMode.HalfPrefix:
                        menuItems[MatchingModeHalfPrefixKey] = cat == TermAppCatTool.MemoQ ? Properties.Resources.PatternMatchingMode_Memoq_HalfPrefix : Properties.Resources.PatternMatchingMode_Memsource_HalfPrefix;
                        break;
                    case FlatTbMatchingMode.NoPrefix:
                        menuItems[MatchingModeExactKey] = cat == TermAppCatTool.MemoQ ? Properties.Resources.PatternMatchingMode_Memoq_Exact : Properties.Resources.PatternMatchingMode_Memsource_Exact;
                        break;
                    case FlatTbMatchingMode.Prefix:
                        // Prefix is offered only for memoQ. For any other tool no fuzzy entry is
                        // added, so the fuzzy item is hidden by the loop below.
                        if (cat == TermAppCatTool.MemoQ)
                        {
                            menuItems[MatchingModeFuzzyKey] = Properties.Resources.PatternMatchingMode_Memoq_Fuzzy;
                        }
                        break;
                }
            }

            foreach (var kvp in menuItems)
            {
                this.DisplayDynamicContextMenuItem(this.gridContextMenu, kvp.Value, kvp.Key);
            }

            // With no modes to offer, the first separator in the menu is hidden so no divider
            // trails the fixed items.
            if (menuItems.Count == 0)
            {
                var separatorItem = this.gridContextMenu.Items.OfType<ToolStripSeparator>().FirstOrDefault();
                if (separatorItem != null)
                {
                    separatorItem.Visible = false;
                }
            }
            else if (this.gridContextMenu.Items.Count > 2)
            {
                // The separator is expected at position 2. If another item sits there, a new
                // separator is inserted and the items after it move down by one.
                var separatorItem = this.gridContextMenu.Items[2] as ToolStripSeparator;
                if (separatorItem == null)
                {
                    this.gridContextMenu.Items.Insert(2, new ToolStripSeparator());
                }
                else
                {
                    separatorItem.Visible = true;
                }
            }

            // Only items that carry a string tag are checked, so untagged items keep their
            // visibility. This loop hides items and never shows them again.
            for (int i = 0; i < this.gridContextMenu.Items.Count; i++)
            {
                if (this.gridContextMenu.Items[i] is ToolStripMenuItem mi)
                {
                    string tag = mi.Tag as string;
                    if (tag != null)
                    {
                        if (!menuItems.ContainsKey(tag))
                        {
                            mi.Visible = false;
                        }
                    }
                }
            }
        }

        private void OnMatchingModeContextMenuItemClick(object sender, EventArgs eventArgs)
        {
            if (this._termbaseManager == null)
                return;

            // The allowed modes are worked out again at click time, so the mode is checked against
            // the selection as it is now.
            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = this.GetSelectedTerms();
            List<FlatTbMatchingMode> selectableMatchingModes = this.GetSelectableMatchingModes(selectedTerms);
            if (selectableMatchingModes.Count == 0)
            {
                return;
            }

            if (sender is ToolStripMenuItem mi)
            {
                string key = mi.Tag as string;
                if (key != null)
                {
                    // The exact key maps to NoPrefix and the fuzzy key to Prefix, matching the
                    // labels built when the menu opened.
                    if (key == MatchingModeExactKey)
                    {
                        if (selectableMatchingModes.Contains(FlatTbMatchingMode.NoPrefix))
                        {
                            this.SetTermMatchingModes(selectedTerms, FlatTbMatchingMode.NoPrefix);
                        }
                    }
                    else if (key == MatchingModeHalfPrefixKey)
                    {
                        if (selectableMatchingModes.Contains(FlatTbMatchingMode.HalfPrefix))
                        {
                            this.SetTermMatchingModes(selectedTerms, FlatTbMatchingMode.HalfPrefix);
                        }
                    }
                    else if (key == MatchingModeCustomKey)
                    {
                        if (selectableMatchingModes.Contains(FlatTbMatchingMode.Custom))
                        {
                            this.SetTermMatchingModes(selectedTerms, FlatTbMatchingMode.Custom);
                        }
                    }
                    else if (key == MatchingModeFuzzyKey)
                    {
                        if (selectableMatchingModes.Contains(FlatTbMatchingMode.Prefix))
                        {
                            this.SetTermMatchingModes(selectedTerms, FlatTbMatchingMode.Prefix);
                        }
                    }
                }
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stopping and disabling the timer makes this handler run once.
            timer1.Stop();

            timer1.Enabled = false;

            // If validation succeeds, the status becomes whether the license is activated. If it
            // fails, the application closes only when the exit button was clicked; otherwise the
            // status is set to false.
            bool lcs = LicenseValidator.Instance.Validate();
            if (lcs)
            {
                lcs = LicenseValidator.Instance.IsLicenseActivated;
            }
            else if (LicenseValidator.Instance.ExitApplicationButtonClicked)
            {
                // The close is marked as started from code before Close is called.
                _closingFromCode = true;
                this.Close();  //shut down TME
                return;
            }
            SetUserRegisteredStatus(lcs);

            // The update check runs whenever the window is not closed, whatever the license
            // result.
            LatestUpdatesNotifier.Instance.CheckForUpdates(false);
        }

        #endregion

    }
}

/*
 * Drives the licence check and the licence dialogs against the per-user registry key they read and
 * write, clicking real WinForms controls found by name. Everything runs on UiThread, a background
 * thread with its own message loop. While a modal call blocks that thread, a WinForms timer on the
 * same thread acts as the user. Tests that expect no stored licence delete the key first, and the
 * test that writes the key removes it in finally.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JaldeNia.Licensing;
using Microsoft.Win32;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, so they never share the registry key
    /// or LicenseValidator.Instance at the same time.
    /// </summary>
    [Collection("Licence and update dialogs")]
    public class LicensingTests
    {
        private const string LicenseKeyPath = @"Software\Term Morphology Editor\License";

        [Fact]
        public void WithNoStoredLicenceTheCheckEndsAtRegistrationAndExit()
        {
            Registry.CurrentUser.DeleteSubKeyTree(LicenseKeyPath, false);
            // Starts as true, so the false asserted at the end can only come from Validate.
            bool result = true;
            string statusBefore = null, statusAfter = null;
            bool trialDialogShown = false;

            UiThread.Invoke(() =>
            {
                int step = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                // Validate blocks in modal dialogs whose message loop still delivers the timer's
                // ticks every 100 ms. Ticks that come before the registration dialog opens only
                // record whether a trial dialog has appeared.
                timer.Tick += (s, e) =>
                {
                    trialDialogShown |= Application.OpenForms.OfType<TrialDialog>().Any();
                    RegistrationDialog dlg = Application.OpenForms.OfType<RegistrationDialog>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    // Step 0 reads the status, enters a code, clicks Register and reads the status
                    // again. The next tick clicks Exit and stops the timer.
                    if (step == 0)
                    {
                        statusBefore = Find<Label>(dlg, "lblStatus").Text;
                        Find<TextBox>(dlg, "txtLicenseCode").Text = "ABCD-EFGH-1234";
                        Find<Button>(dlg, "btnRegister").PerformClick();
                        statusAfter = Find<Label>(dlg, "lblStatus").Text;
                        step = 1;
                    }
                    else if (step == 1)
                    {
                        Find<Button>(dlg, "btnExit").PerformClick();
                        step = 2;
                        timer.Stop();
                    }
                };
                timer.Start();
                // This call runs on the UI thread, so the ticks are handled only while it pumps
                // messages.
                result = LicenseValidator.Instance.Validate();
                timer.Dispose();
            });

            Assert.False(trialDialogShown);
            Assert.Contains("evaluation period", statusBefore);   // the trial refused by the licensing server
            Assert.Contains("not registered", statusAfter);        // the licence code refused
            Assert.False(result);
            Assert.True(LicenseValidator.Instance.ExitApplicationButtonClicked);
            Assert.False(LicenseValidator.Instance.IsLicenseActivated);
            Assert.False(LicenseValidator.Instance.LoadLicenseInfo().IsValid);
        }

        [Fact]
        public void AStoredLicenceTheServerDoesNotKnowDoesNotPassTheCheck()
        {
            // The record carries this computer's SystemId, so LoadLicenseInfo accepts it. The
            // server check still sends the user to registration.
            string systemId = LicenseValidator.Instance.SystemId;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LicenseKeyPath))
            {
                key.SetValue("LicenseName", "Someone");
                key.SetValue("LicenseCode", "ABCD-EFGH-1234");
                key.SetValue("LicenseActivationCode", "0123456789");
                key.SetValue("SystemId", systemId);
            }
            try
            {
                Assert.True(LicenseValidator.Instance.LoadLicenseInfo().IsValid);
                Assert.Equal(LicenseCheckerStatus.ShowRegistrationDialogue, LicenseValidator.Instance.CheckLicense());
                Assert.False(LicenseValidator.Instance.IsLicenseActivated);
            }
            finally
            {
                // The key is removed even when an assert fails, so later tests start with no
                // stored licence.
                Registry.CurrentUser.DeleteSubKeyTree(LicenseKeyPath, false);
            }
        }

        [Fact]
        public void DeactivatingAnUnactivatedLicenceReportsTheRefusal()
        {
            Registry.CurrentUser.DeleteSubKeyTree(LicenseKeyPath, false);
            // With no licence stored, Deactivate throws NotActivated, and the dialog is expected
            // to show the same message.
            var ex = Assert.Throws<DeactivationException>(() => LicenseValidator.Instance.Deactivate());
            Assert.Equal(DeactivationErrorCode.NotActivated, ex.Code);

            DeactivationDialogStatus status = DeactivationDialogStatus.None;
            string statusText = null;
            UiThread.Invoke(() =>
            {
                using (var dlg = new DeactivationDialog())
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    // The timer stops before clicking, so the handler runs once. Close ends
                    // ShowDialog, and then the dialog's Status is read.
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        Find<Button>(dlg, "btnDeactivate").PerformClick();
                        statusText = Find<Label>(dlg, "lblStatus").Text;
                        Find<Button>(dlg, "btnClose").PerformClick();
                    };
                    timer.Start();
                    dlg.ShowDialog();
                    timer.Dispose();
                    status = dlg.Status;
                }
            });

            Assert.Equal(DeactivationDialogStatus.DeactivationFailed, status);
            Assert.Equal(ex.Message, statusText);
        }

        [Fact]
        public void TroubleshooterAndAboutShowTheComputerIdSupportAndTheUnregisteredState()
        {
            Registry.CurrentUser.DeleteSubKeyTree(LicenseKeyPath, false);
            // CheckLicense runs first so the validator reflects the missing licence. The dialogs
            // are only constructed, never shown, and their controls are read directly.
            LicenseValidator.Instance.CheckLicense();
            UiThread.Invoke(() =>
            {
                using (var dlg = new TroubleshooterDialog { Mode = TroubleshooterLicActivatorMode.LicenseDeactivation })
                {
                    Assert.Equal(LicenseValidator.Instance.SystemId, Find<TextBox>(dlg, "txtComputerId").Text);
                    Assert.Equal(AppHelpers.PRODUCT_SUPPORT_LINK, Find<LinkLabel>(dlg, "lnkSupport").Text);
                    Assert.Contains("deactivate", Find<Label>(dlg, "lblMessage").Text);
                }
                using (var dlg = new AboutDialog())
                {
                    Assert.Contains(AppHelpers.GetVersionString(), Find<Label>(dlg, "lblVersion").Text);
                    Assert.Equal("Not registered", Find<Label>(dlg, "lblLicense").Text);
                    Assert.Equal("Register...", Find<Button>(dlg, "btnLicense").Text);
                    Assert.Equal(AboutDialogStatus.None, dlg.Status);
                }
            });
        }

        /// <summary>
        /// Searches child controls at every depth. Single throws when the name matches no control
        /// or more than one.
        /// </summary>
        internal static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// One long-lived thread with a message loop for the dialogues of these tests. Mono's
        /// WinForms keeps some state per thread (timers, the posting control), so the dialogues and
        /// the update check's continuation all run on this one thread.
        /// </summary>
        internal static class UiThread
        {
            /// <summary>
            /// Delegates passed to Invoke or BeginInvoke on this control run on the UI thread.
            /// </summary>
            private static readonly Control _control;

            static UiThread()
            {
                var ready = new ManualResetEvent(false);
                Control control = null;
                // The thread forces the control's handle before signalling, so the constructor
                // never gets a control that cannot yet marshal calls. Application.Run then keeps
                // the loop alive.
                var thread = new Thread(() =>
                {
                    control = new Control();
                    control.CreateControl();
                    IntPtr handle = control.Handle;
                    ready.Set();
                    Application.Run();
                });
                // A background thread does not keep the test process alive. STA is the apartment
                // WinForms controls and dialogs need.
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
                _control = control;
            }

            /// <summary>
            /// Runs the action on the UI thread with a synchronization context that posts there.
            /// </summary>
            public static void Invoke(Action action)
            {
                // An exception from the action is caught on the UI thread and rethrown on the
                // caller through ExceptionDispatchInfo, which keeps its original stack trace.
                Exception error = null;
                _control.Invoke((MethodInvoker)(() =>
                {
                    try
                    {
                        SynchronizationContext.SetSynchronizationContext(new PostingContext(_control));
                        action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }));
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
            }

            /// <summary>
            /// Wraps the void overload and stores the value in a local that the lambda assigns.
            /// </summary>
            public static T Invoke<T>(Func<T> func)
            {
                T result = default(T);
                Invoke(() => { result = func(); });
                return result;
            }

            /// <summary>
            /// Post queues the callback with BeginInvoke and returns at once. Send runs it through
            /// Invoke and waits. CreateCopy binds a new context to the same control.
            /// </summary>
            private class PostingContext : SynchronizationContext
            {
                private readonly Control _target;

                public PostingContext(Control target)
                {
                    _target = target;
                }

                public override void Post(SendOrPostCallback d, object state)
                {
                    _target.BeginInvoke(d, state);
                }

                public override void Send(SendOrPostCallback d, object state)
                {
                    _target.Invoke(d, state);
                }

                public override SynchronizationContext CreateCopy()
                {
                    return new PostingContext(_target);
                }
            }
        }
    }
}

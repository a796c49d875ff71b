using System;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

// Mono's WinForms is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TME.Tests
{
    internal static class TestAssemblyInitializer
    {
        /// <summary>
        /// Mono's WinForms posts its synchronization-context work to the thread that made the first
        /// control, so the shared UI thread is started before any test makes one. The code-page
        /// provider is registered first.
        /// </summary>
        [ModuleInitializer]
        internal static void StartUiThread()
        {
            // As Program.RunApp does, so the tests run under the program's encodings.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            RuntimeHelpers.RunClassConstructor(typeof(LicensingTests.UiThread).TypeHandle);
        }

        /// <summary>
        /// The program finds its Hunspell dictionaries beside the entry assembly, which the tests'
        /// domain does not have: a host program in the tests' folder, where the build copies the
        /// dictionaries, is run once so that it becomes the domain's entry assembly (a host domain
        /// of TermbaseManagerTests has its own).
        /// </summary>
        [ModuleInitializer]
        internal static void GiveTheDomainAnEntryAssembly()
        {
            if (System.Reflection.Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(TermbaseManagerTests.WriteHostProgram(
                    System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tests-host.exe")));
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's module-initializer marker, which net48 does not define.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

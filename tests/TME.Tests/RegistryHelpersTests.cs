/*
 * Writes an integer and a boolean under one current-user test key through RegistryHelpers, reads
 * both back, and checks that a value never written returns the supplied default.
 */
using JaldeNia.Registry;
using Microsoft.Win32;
using Xunit;

namespace TME.Tests
{
    public class RegistryHelpersTests
    {
        private const string KeyPath = @"Software\Term Morphology Editor\Tests";

        [Fact]
        public void SavedValuesReadBackAndMissingOnesGiveTheDefault()
        {
            Assert.True(RegistryHelpers.SaveIntegerValue(RegistryHive.CurrentUser, KeyPath, "Width", 812));
            Assert.True(RegistryHelpers.SaveBooleanValue(RegistryHive.CurrentUser, KeyPath, "Maximized", true));

            Assert.Equal(812, RegistryHelpers.GetIntegerValue(RegistryHive.CurrentUser, KeyPath, "Width"));
            Assert.True(RegistryHelpers.GetBooleanValue(RegistryHive.CurrentUser, KeyPath, "Maximized"));
            // The last argument is the default, expected here because the key holds no NoSuchValue
            // entry.
            Assert.Equal(-1, RegistryHelpers.GetIntegerValue(RegistryHive.CurrentUser, KeyPath, "NoSuchValue", -1));
        }
    }
}

/*
 * Checks the registry read helpers against a key under the current user that is unique to each
 * test instance, so stored values do not mix between tests.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace PL.Symeza.Tests
{
    /// <summary>
    /// The read paths; the writes go through a WPF MessageBox, which Mono lacks.
    /// </summary>
    public class RegistryTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets subkey names be appended directly, and it is trimmed off
        /// again when the tree is deleted.
        /// </summary>
        private readonly string key = "Software\\PL.Symeza.Tests\\" + Guid.NewGuid().ToString("N") + "\\";

        public RegistryTests()
        {
            // baseKey is static, so each test points the helpers at its own key before reading.
            RegistryHelpers.baseKey = key;
        }

        public void Dispose()
        {
            // The false argument stops the deletion from throwing when a test stored nothing.
            Registry.CurrentUser.DeleteSubKeyTree(key.TrimEnd('\\'), false);
        }

        private void Store(string subkey, string name, string value)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(key + subkey))
            {
                registryKey.SetValue(name, value);
            }
        }

        [Fact]
        public void RestoreSettings_GivesTheStoredValue()
        {
            Store("Settings", "Width", "12");
            Store("Paths", "Drawings", "/tmp");
            // The three-argument form reads from the Settings subkey, while the four-argument form
            // names its subkey itself.
            Assert.Equal("12", RegistryHelpers.RestoreSettings("Width", "1", false));
            Assert.Equal("/tmp", RegistryHelpers.RestoreSettings("Paths", "Drawings", "/", false));
        }

        [Fact]
        public void RestoreSettings_GivesTheDefaultForMissing_AndOnlyTheSubkeyFormKeepsAnEmptyValue()
        {
            Assert.Equal("1", RegistryHelpers.RestoreSettings("Width", "1", false));
            Assert.Equal("/", RegistryHelpers.RestoreSettings("Paths", "Drawings", "/", false));
            Store("Settings", "Empty", "");
            Store("Paths", "Empty", "");
            // An empty stored value falls back to the default in the three-argument form, but the
            // subkey form returns it as empty.
            Assert.Equal("1", RegistryHelpers.RestoreSettings("Empty", "1", false));
            Assert.Equal("", RegistryHelpers.RestoreSettings("Paths", "Empty", "/", false));
            Assert.Equal("/", RegistryHelpers.RestoreSettings("Paths", "Missing", "/", false));
        }

        [Fact]
        public void GetListOfStringValues_ListsNameEqualsValue_AndNothingForAMissingSubkey()
        {
            Store("Paths", "A", "1");
            Store("Paths", "B", "two");
            // Entries come as name=value and are sorted before comparing, so the test does not
            // depend on registry order; a missing subkey gives an empty list.
            Assert.Equal(new[] { "A=1", "B=two" }, RegistryHelpers.GetListOfStringValues("Paths").OrderBy(entry => entry));
            Assert.Empty(RegistryHelpers.GetListOfStringValues("Missing"));
        }
    }
}

/*
 * Tests the component's registration and its licence checks. Without a stored licence path, or
 * with one pointing at an expired, unreadable or absent file, a solve should give one error and no
 * result. The validator is also checked directly on file content. Helpers write content to
 * temporary files and store a path in the registry only for the span of a single solve.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Microsoft.Win32;
using Xunit;

namespace MySubstractionComponent.Tests
{
    // One class, since the tests that store a licence path share the registry value and xunit runs classes in parallel.
    public class LicenseTests
    {
        /// <summary>
        /// The component is built and solved while the value is stored. The finally block deletes
        /// the value even if the solve throws, so no licence path leaks into other tests.
        /// </summary>
        private static MySubstractionComponent SolvedWithStoredLicense(string licenseFilePath)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(MySubstractionComponent.RegistryKeyPath);
            try
            {
                key.SetValue(MySubstractionComponent.LicenseFilePathKey, licenseFilePath);
                var component = new MySubstractionComponent();
                component.Solve(7.0, 2.0);
                return component;
            }
            finally
            {
                key.DeleteValue(MySubstractionComponent.LicenseFilePathKey);
                key.Close();
            }
        }

        private static string LicenseFile(string content)
        {
            // GetTempFileName creates an empty file with a unique name, which is then overwritten
            // with the content.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void PluginRegistersComponentWithInputsAndOutput()
        {
            var component = new MySubstractionComponent();
            var info = (GH_AssemblyInfo)Activator.CreateInstance(component.GetType().Assembly.GetTypes().Single(t => t.IsSubclassOf(typeof(GH_AssemblyInfo))));

            Assert.Equal("MySubstractionComponent", info.Name);
            Assert.Equal("Calculator > Substraction > SubstractTwoNumbers", $"{component.Category} > {component.SubCategory} > {component.NickName}");
            Assert.Equal(new[] { "N1", "N2" }, component.Inputs.Select(p => p.NickName));
            // Both inputs register 0.0 as their default, so a solve given no numbers subtracts
            // zero from zero.
            Assert.Equal(new object[] { 0.0, 0.0 }, component.Inputs.Select(p => p.DefaultValue));
            Assert.Equal("R", component.Outputs.Single().NickName);
        }

        [Fact]
        public void WithoutStoredLicenseSolveShowsLicenseRequiredAndNoResult()
        {
            var component = new MySubstractionComponent();
            // This relies on no licence path being stored for the current user, which holds
            // because the helper always deletes its value.
            component.Solve(7.0, 2.0);

            var message = Assert.Single(component.RuntimeMessages);
            Assert.Equal(GH_RuntimeMessageLevel.Error, message.Level);
            Assert.StartsWith("License required.", message.Text);
            // Solve empties the outputs before each solve, so the slot stays null unless the
            // component calls SetData.
            Assert.Null(component.OutputData[0]);
        }

        [Theory]
        [InlineData("EXPIRATION_DATE: 2000-01-01", "License expired.")]
        [InlineData("EXPIRATION_DATE: 01/01/2000", "Invalid license file.")]
        [InlineData(null, "Invalid license file.")]
        public void StoredLicenseThatIsNotInForceShowsWhyAndNoResult(string content, string expected)
        {
            // A null content stands for a path with a fresh GUID name that no file has, so the
            // stored path points at nothing.
            string path = content == null ? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lic") : LicenseFile(content);

            var component = SolvedWithStoredLicense(path);

            var message = Assert.Single(component.RuntimeMessages);
            Assert.Equal(GH_RuntimeMessageLevel.Error, message.Level);
            Assert.StartsWith(expected, message.Text);
            Assert.Null(component.OutputData[0]);
        }

        [Theory]
        [InlineData("LICENSEE: someone\r\nEXPIRATION_DATE: 2000-01-01\r\n", LicenseValidator.LicenseValidationResult.Expired)]
        [InlineData(" \r\n ", LicenseValidator.LicenseValidationResult.Invalid)]
        public void ValidatorReadsExpirationDateAmongLines(string content, LicenseValidator.LicenseValidationResult expected)
        {
            Assert.Equal(expected, LicenseValidator.IsLicenseValid(LicenseFile(content)));
        }
    }
}

/*
 * A Grasshopper component that subtracts its second number input from its first, but only after a
 * license check has passed. The constructor looks up a license file path under the current user's
 * registry key, validates it through LicenseValidator and then rereads its expiration date. The
 * outcome is kept in isLicensed and licenseStatusMessage. SolveInstance reads only those fields,
 * so the check runs once per component instance, when it is created.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;

namespace MySubstractionComponent
{
    public class MySubstractionComponent : GH_Component
    {
        public const string RegistryKeyPath = @"SOFTWARE\MySubstractionProject";
        public const string LicenseFilePathKey = "LicenseFilePath";
        /// <summary>
        /// Set only in LoadStoredLicense; while false, SolveInstance shows licenseStatusMessage as
        /// an error and produces no output.
        /// </summary>
        private bool isLicensed = false;
        private string licenseFilePath = "";
        private LicenseDetails licenseDetails;
        /// <summary>
        /// Default text for the unlicensed case; LoadStoredLicense overwrites it for an expired,
        /// invalid or unreadable license.
        /// </summary>
        private string licenseStatusMessage = "License required. Please run the MySubLicenceRequest command to request the license and then use the MySubLicenceUpdate command to add the license.";
        public MySubstractionComponent()
          : base("MySubstractionComponent", "SubstractTwoNumbers",
              "Simply substract two numbers",
              "Calculator", "Substraction")
        {
            LoadStoredLicense();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Both inputs default to 0.0, so an unconnected input still yields data and the result
            // is N1 minus N2; for example, 5 and 3 give 2.
            pManager.AddNumberParameter("Number 1", "N1", "First number to substract", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Number 2", "N2", "Second number to substract", GH_ParamAccess.item, 0.0);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Result", "R", "Substraction of the two numbers", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!isLicensed)
            {

                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, licenseStatusMessage);
            }
            else
            {

                double num1 = 0.0;
                double num2 = 0.0;
                // If either input has no data, the component stops without setting the output.
                if (!DA.GetData(0, ref num1)) return;
                if (!DA.GetData(1, ref num2)) return;
                double result = num1 - num2;

                DA.SetData(0, result);
            }
        }

        protected override Bitmap Icon => null;
        public override Guid ComponentGuid => new Guid("6acfd4df-8b96-4ba3-8bc0-7b28ee9c136c");

        private void LoadStoredLicense()
        {
            try
            {

                // A missing subkey gives null rather than throwing, so only access failures reach
                // the catch below.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath);
                if (key != null)
                {

                    string filePath = key.GetValue(LicenseFilePathKey) as string;
                    key.Close();

                    if (!string.IsNullOrEmpty(filePath))
                    {

                        LicenseValidator.LicenseValidationResult licenseResult = LicenseValidator.IsLicenseValid(filePath);

                        if (licenseResult == LicenseValidator.LicenseValidationResult.Valid)
                        {
                            isLicensed = true;
                            licenseFilePath = filePath;
                            LoadLicenseDetails(filePath);
                            // A second expiry check against the date reread by LoadLicenseDetails;
                            // if that date has already passed, the component is switched back to
                            // unlicensed.
                            if (licenseDetails != null && licenseDetails.ExpirationDate != null && licenseDetails.ExpirationDate < DateTime.Now)
                            {
                                isLicensed = false;
                                licenseFilePath = "";
                                licenseStatusMessage = "License expired. Please contact the licensing company for the renew license.";
                            }
                            else
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "License file loaded successfully.");
                            }
                            // Marks the component's solution as stale without asking for an
                            // immediate recompute.
                            ExpireSolution(false);
                            return;
                        }
                        else if (licenseResult == LicenseValidator.LicenseValidationResult.Expired)
                        {
                            isLicensed = false;

                            licenseStatusMessage = "License expired. Please contact the licensing company for the renew license .";
                            return;
                        }
                        else
                        {
                            isLicensed = false;
                            licenseFilePath = "";
                            licenseStatusMessage = "Invalid license file. Please check your license.";
                            return;
                        }
                    }
                    else
                    {
                        isLicensed = false;
                        licenseFilePath = "";
                        licenseStatusMessage = "License required. Please run the MySubLicenceRequest command to request the license and then use the MySubLicenceUpdate command to add the license.";
                        return;
                    }


                }
                else
                {
                    isLicensed = false;
                    licenseFilePath = "";
                    licenseStatusMessage = "License required. Please run the MySubLicenceRequest command to request the license and then use the MySubLicenceUpdate command to add the license.";
                    return;
                }
            }
            catch (Exception ex)
            {
                // Registry access error (no permission etc.)
                isLicensed = false;
                licenseFilePath = "";
                // Also receives the wrapped exception rethrown by LoadLicenseDetails, so that
                // message arrives with its own prefix inside this one.
                licenseStatusMessage = "Error loading stored license: " + ex.Message;
            }
        }

        /// <summary>
        /// Builds a fresh LicenseDetails from every line starting with EXPIRATION_DATE; when
        /// several such lines exist, the last one wins. Any failure is rethrown as a plain
        /// Exception for the caller's catch. Such failures include an unreadable file, a date not
        /// in yyyy-MM-dd form, or a matching line without a colon, which makes the index after
        /// Split throw.
        /// </summary>
        private void LoadLicenseDetails(string filePath)
        {
            try
            {
                var lines = File.ReadAllLines(filePath);
                licenseDetails = new LicenseDetails();


                foreach (var line in lines)
                {
                    if (line.StartsWith("EXPIRATION_DATE"))
                    {
                        string value = line.Split(':')[1].Trim();
                        licenseDetails.ExpirationDate = DateTime.ParseExact(value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }


            }
            catch (Exception ex)
            {
                throw new Exception("Error reading license file: " + ex.Message);
            }
        }



    }
    /// <summary>
    /// Holds the values read back from a license file; ExpirationDate stays null when no matching
    /// line is found.
    /// </summary>
    public class LicenseDetails
    {
        public DateTime? ExpirationDate { get; set; }
    }
}

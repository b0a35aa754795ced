/*
 * Checks a plain-text license file and reports it as valid, expired or invalid, judging only by
 * lines that start with EXPIRATION_DATE:. The file is read whole, split into non-empty lines and
 * scanned in order. The first date that fails to parse or lies in the past decides the result, and
 * a file with no such line counts as valid. Read errors are printed to the Rhino command line and
 * treated as invalid.
 */
using Rhino;
using System;
using System.IO;

namespace MySubstractionComponent
{
    public static class LicenseValidator
    {
        public enum LicenseValidationResult
        {
            Valid,
            Expired,
            Invalid
        }

        public static LicenseValidationResult IsLicenseValid(string licenseFilePath)
        {
            try
            {

                string fileContent = File.ReadAllText(licenseFilePath);

                if (string.IsNullOrWhiteSpace(fileContent))
                {
                    return LicenseValidationResult.Invalid;
                }

                var lines = fileContent.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    if (line.StartsWith("EXPIRATION_DATE:"))
                    {

                        string expirationDateStr = line.Split(':')[1].Trim();

                        if (DateTime.TryParseExact(expirationDateStr, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out DateTime expirationDate))
                        {

                            // The parsed date is midnight of that day, so the license already
                            // counts as expired at any later moment of its last listed day.
                            if (DateTime.Now > expirationDate)
                            {
                                return LicenseValidationResult.Expired;
                            }
                        }
                        else
                        {
                            return LicenseValidationResult.Invalid;
                        }

                    }
                }

                return LicenseValidationResult.Valid;
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine("Error reading license file: " + ex.Message);
                return LicenseValidationResult.Invalid;
            }

        }
    }
}

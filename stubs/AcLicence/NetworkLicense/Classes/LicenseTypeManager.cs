// Stand-in for the maker's network licence services, NetworkLicense.Classes.LicenseTypeManager: maps a package's
// "LicenseType" text to the licence type. It takes no licence decision.
using System;

namespace NetworkLicense.Classes
{
    public static partial class LicenseTypeManager
    {
        public enum LicenseType
        {
            NL,
            SNL
        }

        /// <summary>The licence type named by the text; throws when the text names none.</summary>
        public static LicenseType GetLicenseType(string licenseType)
        {
            if (string.IsNullOrWhiteSpace(licenseType))
                throw new ArgumentException("No licence type.", nameof(licenseType));
            return (LicenseType)Enum.Parse(typeof(LicenseType), licenseType.Trim(), true);
        }
    }
}

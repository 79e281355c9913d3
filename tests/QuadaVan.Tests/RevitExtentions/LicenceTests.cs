/*
 * Tests the licence checks. CheckLicence refuses each LicenseType tried, including none. IsSingle
 * is true for NL and for a missing type and false for SNL. ResetTimer must accept an SNL package
 * without throwing.
 */
using Ac.Products;
using QuadaVan.Revit.Extentions.Nlm;
using Xunit;

namespace QuadaVan.Tests.RevitExtentions
{
    public class LicenceTests
    {
        /// <summary>
        /// Builds a package whose parameters carry LicenseType when it is given. null leaves the
        /// parameter out.
        /// </summary>
        private static Package PackageOf(string licenseType)
        {
            var package = new Package();
            if (licenseType != null)
                package.Parameters.Add(new Parameter { Key = "LicenseType", Value = licenseType });
            return package;
        }

        [Theory]
        [InlineData("NL")]
        [InlineData("SNL")]
        [InlineData("unknown")]
        [InlineData(null)]
        public void R15_LicenceIsRefusedForEveryLicenceType(string licenseType)
        {
            Assert.False(Nl.CheckLicence(PackageOf(licenseType), new InstalledPackageBase(), new Component(), "id"));
        }

        [Fact]
        public void R15_OnlyANetworkLicenceIsNotSingle()
        {
            Assert.True(Nl.IsSingle(PackageOf("NL")));
            Assert.True(Nl.IsSingle(PackageOf(null)));
            Assert.False(Nl.IsSingle(PackageOf("SNL")));
            Nl.ResetTimer(PackageOf("SNL"));
        }
    }
}

/*
 * Tests the domain-wide settings store: InitAppDomain sets language, help address, display name
 * and tool folder and clears the active function; getters fall back to defaults when a key is
 * absent; and a component's help address is looked up by its AppGuid. Because these values persist
 * across tests, each test sets what it checks.
 */
using Ac.Products;
using QuadaVan.Utilities.AppDomainUtils;
using Xunit;

namespace QuadaVan.Tests.Utilities
{
    [Collection("Utilities")]
    public class ConfigAppDomainTests
    {
        [Fact]
        public void InitAppDomainStoresTheSettingsForTheWholeDomain()
        {
            // Set first so the test can show that InitAppDomain clears it to "".
            ConfigAppDomain.SetActiveFunction("Old");
            ConfigAppDomain.InitAppDomain("de", "Product", "Sub", "http://help", "Tool");
            Assert.Equal("de", ConfigAppDomain.GetValue("PelreLiaRevitBidExtentionsA60.LocalizationLanguage", ""));
            Assert.Equal("http://help", ConfigAppDomain.GetHelpUrl());
            Assert.Equal("Tool", ConfigAppDomain.GetComponentDisplayName());
            Assert.Equal("", ConfigAppDomain.GetActiveFunction());
            Assert.Equal("Product", ApplicationData.GetToolNameFolder());
            Assert.False(Ac.Gui.Forms.Progress.CancelButtonVisible);
        }

        [Fact]
        public void GettersGiveTheirDefaultWhenTheKeyIsAbsent()
        {
            ConfigAppDomain.SetComponentName(null);
            Assert.Equal("tools4revit", ConfigAppDomain.GetComponentName());
            Assert.Equal("x", ConfigAppDomain.GetValue("QuadaVan.Tests.Absent", "x"));
            // A blank language is not used: the call with "fr" still gives "en".
            ConfigAppDomain.SetDesiredLanguage(" ");
            Assert.Equal("en", ConfigAppDomain.GetDesiredLanguage("fr"));
        }

        [Fact]
        public void HelpAddressIsFoundByTheComponentsAppGuid()
        {
            // The key is the AppGuid value followed by "HelpUrl"; a component without an AppGuid
            // gives "".
            ConfigAppDomain.SetValue("g1HelpUrl", "http://g1");
            var component = new Component { Parameters = { new Parameter { Key = "AppGuid", Value = "g1" } } };
            Assert.Equal("http://g1", ConfigAppDomain.GetHelpAdress(component));
            Assert.Equal("", ConfigAppDomain.GetHelpAdress(new Component()));
        }
    }
}

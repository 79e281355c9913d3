/*
 * Stores and reads string settings as named data slots on the current AppDomain, so code running
 * in that domain shares them without passing them around. SetValue and GetValue are the only
 * members that touch AppDomain data, and most other members wrap a fixed key. GetValue falls back
 * to the caller's default when a key is unset or reading throws, and SetValue swallows failures.
 * InitAppDomain seeds the product and sub-product keys that ApplicationData reads when building
 * paths, so it has to run before those paths are resolved.
 */
namespace QuadaVan.Utilities.AppDomainUtils
{
    public class ConfigAppDomain
    {
        /// <summary>
        /// Reads the LibraryPathFull key; an empty string means it is unset.
        /// </summary>
        public static string GetComponentLibaryPathToMetricOrImperial()
        {
            return GetValue("PelreLiaRevitBidExtentionsA60.LibraryPathFull", "").ToString();

        }
        public static void SetComponentLibaryPath(string path)
        {
            try
            {
                SetValue("PelreLiaRevitBidExtentionsA60.LibraryPath", path);
            }
            catch { }

        }
        public static string GetComponentLibaryPath()
        {
            return GetValue("PelreLiaRevitBidExtentionsA60.LibraryPath", "").ToString();

        }
        /// <summary>
        /// Writes a separate key from SetComponentLibaryPath, which GetComponentLibaryPathDomain
        /// reads back.
        /// </summary>
        public static void SetComponentLibaryPathDomain(string path)
        {
            try
            {
                SetValue("QuadaVan.Domain.LibraryPath", path);
            }
            catch { }

        }
        public static string GetComponentLibaryPathDomain()
        {
            try
            {
                return GetValue("QuadaVan.Domain.LibraryPath", "").ToString();
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Read-only here: an empty string means no data folder path has been stored.
        /// </summary>
        public static string GetComponentDataFolderPathDomain()
        {
            try
            {
                return GetValue("Ac.Domain.DataFolderPath", "").ToString();
            }
            catch { }
            return "";
        }

        /// <summary>
        /// AppDomain.SetData replaces any value already stored under code; exceptions are ignored,
        /// so a failed write leaves the old value.
        /// </summary>
        public static void SetValue(string code, string value)
        {
            try
            {
                System.AppDomain.CurrentDomain.SetData(code, value);
            }
            catch { }
        }
        /// <summary>
        /// A stored object is returned via ToString; a null value, an absent key or an exception
        /// all give defaulValue, so with nothing stored GetValue(key, "x") returns "x".
        /// </summary>
        public static string GetValue(string code, string defaulValue)
        {
            try
            {
                object oRet = System.AppDomain.CurrentDomain.GetData(code);
                if (oRet != null)
                {
                    return oRet.ToString();
                }
                else
                {
                    return defaulValue;
                }
            }
            catch { }
            return defaulValue;
        }

    /// <summary>
    /// One try covers every step, so a throw from any step, including Progress.HideCancelButton,
    /// skips the steps after it, such as resetting the active function to an empty string.
    /// </summary>
    public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductA60, string ApplicationData_SubProductA60, string  HelpURL)
    {
            try
            {
                SetValue("PelreLiaRevitBidExtentionsA60.LocalizationLanguage", LocalizationLanguage);
                SetValue("PelreLiaRevitBidExtentionsA60.HelpURL", HelpURL);
                SetValue("ApplicationData_ProductA60", ApplicationData_ProductA60);
                SetValue("ApplicationData_SubProductA60", ApplicationData_SubProductA60);
                Ac.Gui.Forms.Progress.HideCancelButton();
                SetValue("PelreLiaRevitBidExtentionsA60.ActiveFunction", "");

            }
            catch(System.Exception) { }
        
       
    }


    /// <summary>
    /// Runs the four-argument initialisation, then stores the display name even if that
    /// initialisation swallowed an error.
    /// </summary>
    public static void InitAppDomain(string LocalizationLanguage, string ApplicationData_ProductA60, string ApplicationData_SubProductA60, string HelpURL, string ComponentDisplayName)
    {
        InitAppDomain(LocalizationLanguage, ApplicationData_ProductA60, ApplicationData_SubProductA60, HelpURL);
        SetComponentDisplayName(ComponentDisplayName);
    }
    public static void SetComponentDisplayName(string ComponentDisplayName)
    {
            SetValue("PelreLiaRevitBidExtentionsA60.ComponentDisplayName", ComponentDisplayName);
    }
        public static void SetComponentName(string componentName)
        {
            SetValue("PelreLiaRevitBidExtentionsA60.ComponentName", componentName);
        }
    public static string GetComponentDisplayName()
    {
            return GetValue("PelreLiaRevitBidExtentionsA60.ComponentDisplayName", "").ToString() ;

    }

    public static void SetActiveFunction(string value)
    {
            SetValue("PelreLiaRevitBidExtentionsA60.ActiveFunction", value);
    }
    public static string GetActiveFunction()
    {
            return GetValue("PelreLiaRevitBidExtentionsA60.ActiveFunction", "").ToString();

    }
    /// <summary>
    /// Unlike the other getters, falls back to "tools4revit" rather than an empty string.
    /// </summary>
    public static string GetComponentName()
    {
        return GetValue("PelreLiaRevitBidExtentionsA60.ComponentName", "tools4revit").ToString();

    }

        public static void SetDisplayVersion(string displayVersion)
        {
            SetValue("PelreLiaRevitBidExtentionsA60.DisplayVersion", displayVersion);

        }
        public static string GetDisplayVersion()
        {
            return GetValue("PelreLiaRevitBidExtentionsA60.DisplayVersion", "").ToString();
        }
    public static void SetComponentProgramDataForlder(string programDataForlder)
    {
        SetValue("PelreLiaRevitBidExtentionsA60.ProgramDataForlder", programDataForlder);
    }
    public static string GetComponentProgramDataForlder()
    {
            return GetValue("PelreLiaRevitBidExtentionsA60.ProgramDataForlder", "").ToString();
    }
    /// <summary>
    /// Looks up the stored help URL and passes it to HttpLinkLauncher.OpenLink; any exception is
    /// ignored.
    /// </summary>
    public static void ShowHelp()
    {
            try
            {
                string  HelpURL= GetHelpUrl();
                if (HelpURL != null)
                {
                    Ac.Gui.Controls.HttpLinkLauncher.OpenLink(HelpURL);
                }
            }
            catch (System.Exception) { }           
    }
    
    public static string GetHelpUrl(string defaultValue = "")
    {
           return  GetValue("PelreLiaRevitBidExtentionsA60.HelpURL", defaultValue);
          
    }

        public static void SetComponentLibraryUnitType(string unitType)
        {
            try
            {
                SetValue("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
            }
            catch { }

        }

        public static string GetComponentLibraryUnitType()
        {
            try
            {
                return GetValue("Ac.RevitTRME.Extentions.LibraryUnitType", "");
            }
            catch { }
            return "";
        }

      /// <summary>
      /// The key is the component's AppGuid parameter value plus "HelpUrl", so AppGuid abc reads
      /// abcHelpUrl. An absent or blank parameter, a blank stored value or any exception all give
      /// an empty string.
      /// </summary>
      public static string GetHelpAdress(Ac.Products.Component component)
      {
            try
            {
                Ac.Products.Parameter appguid = component.Parameters.Find(x => x.Key == "AppGuid");
                if (appguid != null && !string.IsNullOrWhiteSpace(appguid.Value))
                {
                    string hadress = GetValue(appguid.Value + "HelpUrl", "");
                    if (!string.IsNullOrWhiteSpace(hadress))
                    {
                        return hadress;
                    }
                }

            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Key names used by SetDesiredLanguage, GetDesiredLanguage and GetDockVendorDomainValue.
        /// </summary>
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";

        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        /// <summary>
        /// A null, empty or whitespace code is stored as "en", so a blank argument stores English
        /// rather than an empty value.
        /// </summary>
        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage)) { twoLetterIsoLanguage = "en"; }
            SetValue(ConfigAppDomain.DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }

        public static string GetDesiredLanguage(string defaultValue)
        {
            return GetValue(ConfigAppDomain.DesiredLanguageDomainKey, defaultValue);
        }

        public static string GetDockVendorDomainValue(string defaultValue)
        {
            return GetValue(ConfigAppDomain.SmartDockVendorDomainKey, defaultValue);
        }
    }
}

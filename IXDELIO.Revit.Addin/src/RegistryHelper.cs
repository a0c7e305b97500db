using System;
using Galritra.ClientTools;
using Galritra.ClientTools.Models;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// The add-in's settings in the registry of the current user, below the application key of
    /// the registry manager: the user's choices under the User subkey, the environment (service
    /// addresses, test switches) under the Customer subkey.
    /// </summary>
    internal class RegistryHelper
    {
        private const string DefaultLanguage = "nl-NL";
        private const string AuthorizationServerUrlValueName = "AuthorizationServerUrl";
        private const string SearchUrlValueName = "SearchUrl";
        private const string RegistrationUrlValueName = "RegistrationUrl";
        private const string UpdateFileUrlValueName = "UpdateFileUrl";

        private readonly IRegistryManager registryManager = ApplicationGlobals.ApplicationContext.GetService<IRegistryManager>();

        /// <summary>
        /// Whether added content is also placed as test instances with a BIM-ready report.
        /// </summary>
        public bool PlaceTestContent()
        {
            return IsSet(GetCustomerValue(Resources.Registry_Key_PlaceTestContent, "0"));
        }

        /// <summary>
        /// Whether the newest minor version of content is used instead of the released one.
        /// </summary>
        public bool UseMinor()
        {
            return IsSet(GetCustomerValue(Resources.Registry_Key_UseMinor, "0"));
        }

        /// <summary>
        /// The chosen standard, Guid.Empty when none is chosen.
        /// </summary>
        public Guid GetStandard()
        {
            return Guid.TryParse(GetUserValue(Resources.Registry_Key_Standard, string.Empty), out var standard) ? standard : Guid.Empty;
        }

        public void SetStandard(Guid standard)
        {
            SetUserValue(Resources.Registry_Key_Standard, standard.Equals(Guid.Empty) ? string.Empty : standard.ToString());
        }

        /// <summary>
        /// The chosen language as a culture name ("nl-NL"); the running language, else Dutch, when
        /// none is chosen.
        /// </summary>
        public string GetLanguage()
        {
            var language = GetUserValue(Resources.Registry_Key_Language, string.Empty);
            if (string.IsNullOrWhiteSpace(language))
            {
                language = string.IsNullOrWhiteSpace(ApplicationGlobals.Language) ? DefaultLanguage : ApplicationGlobals.Language;
            }

            return language;
        }

        public void SetLanguage(string language)
        {
            SetUserValue(Resources.Registry_Key_Language, language);
        }

        /// <summary>
        /// The two-letter content language of the chosen language, e.g. "nl" for "nl-NL".
        /// </summary>
        public string GetLanguageCode()
        {
            var language = GetLanguage();
            var dash = language.IndexOf('-');
            return dash > 0 ? language.Substring(0, dash) : language;
        }

        /// <summary>
        /// Fills the service addresses of the client options from the Customer settings; a missing
        /// value keeps the address the options already hold.
        /// </summary>
        public void ReadServiceSettings(IXDELIOClientOptions options)
        {
            options.ContentServiceUrl = GetCustomerValue(Resources.Registry_Key_ContentServiceUrl, options.ContentServiceUrl);
            options.DataServiceUrl = GetCustomerValue(Resources.Registry_Key_DataServiceUrl, options.DataServiceUrl);
            options.ValidationFunctionUrl = GetCustomerValue(Resources.Registry_Key_ValidationFunctionUrl, options.ValidationFunctionUrl);
            options.AuthenticationRedirectUrl = GetCustomerValue(Resources.Registry_Key_AuthenticationRedirectUrl, options.AuthenticationRedirectUrl);
            options.AuthorizationServerUrl = GetCustomerValue(AuthorizationServerUrlValueName, options.AuthorizationServerUrl ?? string.Empty);
            options.SearchUrl = GetCustomerValue(SearchUrlValueName, options.SearchUrl ?? string.Empty);
        }

        /// <summary>
        /// Address of the registration route.
        /// </summary>
        public string GetRegistrationUrl()
        {
            return GetCustomerValue(RegistrationUrlValueName, IXDELIOClientOptions.DefaultServiceUrl + "/registration");
        }

        /// <summary>
        /// Address of the file that holds the newest available version of the add-in.
        /// </summary>
        public string GetUpdateFileUrl()
        {
            return GetCustomerValue(UpdateFileUrlValueName, IXDELIOClientOptions.DefaultServiceUrl + "/update/version.txt");
        }

        private static bool IsSet(string value)
        {
            return value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        private string GetCustomerValue(string valueName, string defaultValue)
        {
            var value = registryManager.GetItem(Resources.Registry_SubKey_Customer, valueName, defaultValue)?.ValueData;
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }

        private string GetUserValue(string valueName, string defaultValue)
        {
            return registryManager.GetItem(Resources.Registry_SubKey_User, valueName, defaultValue)?.ValueData ?? defaultValue;
        }

        private void SetUserValue(string valueName, string value)
        {
            registryManager.SaveItem(new RegistryItem { Key = Resources.Registry_SubKey_User, ValueName = valueName, ValueData = value ?? string.Empty }, true);
        }
    }
}

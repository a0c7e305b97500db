/*
 * Declares reading, saving and deleting RegistryItem values and listing subkey names. It also
 * declares converting paths and user strings between expanded and parameterized forms. Every
 * registry member takes a useMachine flag that defaults to false.
 */
using System.Collections.Generic;
using Galritra.ClientTools.Models;

namespace Galritra.ClientTools
{
    public interface IRegistryManager
    {

        void DeleteItem(string key, string valueName, bool useMachine = false);
        /// <summary>
        /// Each following GetItem overload drops one more leading argument, first applicationName,
        /// then key, then defaultValue.
        /// </summary>
        RegistryItem GetItem(string applicationName, string key, string valueName, string defaultValue, bool useMachine = false);
        RegistryItem GetItem(string key, string valueName, string defaultValue, bool useMachine = false);
        RegistryItem GetItem(string key, string valueName, bool useMachine = false);
        RegistryItem GetItem(string valueName, bool useMachine = false);
        IEnumerable<RegistryItem> GetItems(string key = null, bool useMachine = false);
        List<string> GetSubKeyNames(string key = null, bool useMachine = false);
        /// <summary>
        /// Both SaveItem overloads and SaveItems take overwrite, which defaults to false.
        /// </summary>
        void SaveItem(string applicationName, RegistryItem registryItem, bool overwrite = false, bool useMachine = false);
        void SaveItem(RegistryItem registryItem, bool overwrite = false, bool useMachine = false);
        void SaveItems(IEnumerable<RegistryItem> registryItems, bool overwrite = false, bool useMachine = false);

        string GetExpandedPath(string pathName);
        string GetParameterizedPath(string pathName);
        string ExpandUser(string input);
        string GetParameterizedUser(string input);
    }
}

// Stands in for Xamarin.Auth's Account and AccountStore: accounts are kept, one per service id, in
// accounts.json in the app's data folder (DeviceState.DataFolder).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugins.Device;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        private static readonly object _fileLock = new object();

        private AccountStore()
        {
        }

        public static AccountStore Create()
        {
            return new AccountStore();
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            var accounts = new List<Account>();
            lock (_fileLock)
            {
                if (Load().TryGetValue(serviceId, out var properties))
                {
                    var account = new Account();
                    foreach (var property in properties)
                    {
                        account.Properties.Add(property.Key, property.Value);
                    }

                    accounts.Add(account);
                }
            }

            return accounts;
        }

        /// <summary>
        /// Replaces the account kept for the service (accounts here carry no user name, so a service
        /// holds one).
        /// </summary>
        public void Save(Account account, string serviceId)
        {
            lock (_fileLock)
            {
                var all = Load();
                all[serviceId] = new Dictionary<string, string>(account.Properties);
                Directory.CreateDirectory(DeviceState.DataFolder);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }

        private static string FilePath => Path.Combine(DeviceState.DataFolder, "accounts.json");

        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, Dictionary<string, string>>();
            }

            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath));
        }
    }
}

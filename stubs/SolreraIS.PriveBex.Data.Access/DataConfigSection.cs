// Stand-in for the PriveBex data-access library: the host config's "SolreraDataAccess" section.
using System.Configuration;

namespace SolreraIS.PriveBex.Data.Access
{
    public class DataConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("databaseType")]
        public string DatabaseType
        {
            get { return (string)this["databaseType"]; }
        }

        [ConfigurationProperty("server")]
        public string Server
        {
            get { return (string)this["server"]; }
        }

        [ConfigurationProperty("database")]
        public string Database
        {
            get { return (string)this["database"]; }
        }

        [ConfigurationProperty("user")]
        public string User
        {
            get { return (string)this["user"]; }
        }

        [ConfigurationProperty("password")]
        public string Password
        {
            get { return (string)this["password"]; }
        }
    }
}

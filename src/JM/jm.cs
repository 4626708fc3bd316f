using System.Configuration;

namespace JM
{
    class jm
    {
        /// <summary>
        /// The connection string of the stats database, kept in App.config.
        /// </summary>
        public static string sjk()
        {
            return ConfigurationManager.ConnectionStrings["stats_db"].ConnectionString;
        }
    }
}

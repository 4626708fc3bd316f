/*
 * Records usage counts in a MySQL table, using a connection string from JM.jm.sjk. 注册 reads every
 * row into five parallel static lists, where the same index refers to the same row, and then
 * updates the counters of row id 1. A "users" value in the per-user registry key marks a Windows
 * user who has already been counted in the users total.
 */
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace YoToPng
{
    class _Activate
    {
        private static RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");
        private static string mysqlcon = JM.jm.sjk();
        /// <summary>
        /// The lists are static and never cleared, so a second call to 注册 appends every row again,
        /// and IndexOf keeps returning the first copy.
        /// </summary>
        public static List<string> list = new List<string>();
        public static List<string> lista = new List<string>();
        public static List<string> listb = new List<string>();
        public static List<string> listc = new List<string>();
        public static List<string> listd = new List<string>();
        /// <summary>
        /// Reads every stats row, then updates the counters of row id 1 from that row's own values.
        /// </summary>
        internal static bool 注册()
        {
            string cmdText = "SELECT * FROM `stats_db`.`YoToPng` ORDER BY `id` DESC";
            MySqlConnection con = new MySqlConnection(mysqlcon);
            MySqlCommand cmd = new MySqlCommand(cmdText, con);
            con.Open();
            cmd.ExecuteNonQuery();
            MySqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                list.Add(Convert.ToString(dr["id"]));
                lista.Add(Convert.ToString(dr["users"]));
                listb.Add(Convert.ToString(dr["day_users"]));
                listc.Add(Convert.ToString(dr["old_users"]));
                listd.Add(Convert.ToString(dr["time"]));

            }
            // Without a row id 1, old_users is set from the first row read (the highest id), and
            // listc[0] throws when the table has no rows at all; the method then returns false.
            if (list.Contains("1"))
            {
                int one = list.IndexOf("1");

                // The registry flag is written before the update, so each Windows user adds to
                // users only once.
                if (key1.GetValue("users") == null)
                { 
                    key1.SetValue("users", true);//设置键值值  
                    MySql_xr("UPDATE `stats_db`.`YoToPng` SET users=@value WHERE id='" + 1 + "'", Convert.ToString(Convert.ToInt32(lista[one]) + 1));
                }

                // Compares against the stored time as text, in the short-date format written below.
                if (DateTime.Now.ToShortDateString() == listd[one])
                {
                    // Example: if the stored time equals today's short date and day_users is "7",
                    // it becomes 8; on any other date, time is set to today and day_users is reset
                    // to 1.
                    MySql_xr("UPDATE `stats_db`.`YoToPng` SET day_users=@value WHERE id='" + 1 + "'", Convert.ToString(Convert.ToInt32(listb[one]) + 1));
                } 
                else
                {
                    MySql_xr("UPDATE `stats_db`.`YoToPng` SET time=@value WHERE id='" + 1 + "'", DateTime.Now.ToShortDateString());
                    MySql_xr("UPDATE `stats_db`.`YoToPng` SET day_users='" + Convert.ToString(1) + "' WHERE id='" + 1 + "'");
                }
                return true;
            }
            else
            {
                MySql_xr("UPDATE `stats_db`.`YoToPng` SET old_users=@value WHERE id='" + 1 + "'", Convert.ToString(Convert.ToInt32(listc[0]) + 1));
                return false;
            }
        }
        public static void MySql_xr(string cmdText)
        {
            MySqlConnection con = new MySqlConnection(mysqlcon);
            MySqlCommand cmd = new MySqlCommand(cmdText, con);
            con.Open();
            cmd.ExecuteNonQuery();
        }
        private static void MySql_xr(string cmdText, string value)
        {
            MySqlConnection con = new MySqlConnection(mysqlcon);
            MySqlCommand cmd = new MySqlCommand(cmdText, con);
            cmd.Parameters.AddWithValue("@value", value);
            con.Open();
            cmd.ExecuteNonQuery();
        }
    }
}

/*
 * Runs the activation check against the stats table and the per-user registry key, then checks the
 * rows it leaves. Each test seeds rows, calls Start, and compares a text snapshot from Table with
 * the expected rows. The constructor resets both shared stores before each test.
 */
using System;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using Xunit;

// The tests share the registry key and the stats table.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YoToPng.Tests
{
    public class ActivateTests
    {
        /// <summary>
        /// This is the current culture's short date format; expected rows compare the time column
        /// against this text.
        /// </summary>
        static readonly string Today = DateTime.Now.ToShortDateString();

        static void Exec(string sql, params object[] values)
        {
            using (MySqlConnection con = new MySqlConnection(JM.jm.sjk()))
            using (MySqlCommand cmd = new MySqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        static void Row(int id, int users, int day_users, int old_users, string time)
        {
            Exec("INSERT INTO `stats_db`.`YoToPng` (id, users, day_users, old_users, time) VALUES (@p0, @p1, @p2, @p3, @p4)", id, users, day_users, old_users, time);
        }

        /// <summary>
        /// Joins each row's fields with commas and ends it with a semicolon, ordered by id, so one
        /// Assert.Equal compares the whole table.
        /// </summary>
        static string Table()
        {
            using (MySqlConnection con = new MySqlConnection(JM.jm.sjk()))
            using (MySqlCommand cmd = new MySqlCommand("SELECT id, users, day_users, old_users, time FROM `stats_db`.`YoToPng` ORDER BY id", con))
            {
                con.Open();
                string rows = "";
                using (MySqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        rows += dr[0] + "," + dr[1] + "," + dr[2] + "," + dr[3] + "," + dr[4] + ";";
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Calls the check as a fresh start would, with empty lists.
        /// </summary>
        static bool Start()
        {
            // These lists are static, so they are emptied to keep an earlier call in the same run
            // from affecting this one.
            _Activate.list.Clear();
            _Activate.lista.Clear();
            _Activate.listb.Clear();
            _Activate.listc.Clear();
            _Activate.listd.Clear();
            return _Activate.注册();
        }

        static RegistryKey Key()
        {
            return Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");
        }

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts with an empty table and no
        /// registry flag; false avoids an exception when the value is absent.
        /// </summary>
        public ActivateTests()
        {
            Exec("DELETE FROM `stats_db`.`YoToPng`");
            Key().DeleteValue("users", false);
        }

        [Fact]
        public void RefusesWithoutRowOneAndChangesNoRow()
        {
            Row(2, 5, 3, 7, "2000/1/1");
            Row(3, 8, 1, 4, Today);
            string before = Table();

            Assert.False(Start());
            Assert.Equal(before, Table());
        }

        [Fact]
        public void FirstStartCountsTheUserOnceOnRowOne()
        {
            Row(1, 10, 4, 0, Today);
            Row(2, 50, 20, 0, Today);

            // With no registry value, row 1 goes from 10 users and 4 day users to 11 and 5, and
            // row 2 is untouched.
            Assert.True(Start());
            Assert.Equal("1,11,5,0," + Today + ";2,50,20,0," + Today + ";", Table());
            Assert.NotNull(Key().GetValue("users"));

            // The registry value now exists, so only day users rise, from 5 to 6.
            Assert.True(Start());
            Assert.Equal("1,11,6,0," + Today + ";2,50,20,0," + Today + ";", Table());
        }

        [Fact]
        public void DayCountRestartsOnlyOnAnotherDay()
        {
            Key().SetValue("users", true);
            Row(1, 10, 4, 0, Today);
            Row(2, 50, 20, 0, "2000/1/1");

            Assert.True(Start());
            Assert.Equal("1,10,5,0," + Today + ";2,50,20,0,2000/1/1;", Table());

            // Swapping dates shows that only row 1's time counts: an old time there resets day
            // users to 1 and stamps today.
            Exec("UPDATE `stats_db`.`YoToPng` SET time = @p0 WHERE id = 1", "2000/1/1");
            Exec("UPDATE `stats_db`.`YoToPng` SET time = @p0 WHERE id = 2", Today);
            Assert.True(Start());
            Assert.Equal("1,10,1,0," + Today + ";2,50,20,0," + Today + ";", Table());
        }
    }
}

// Tests of the data layer (issue 5): raw SQL to JSON for the web page, a row class round trip, settings across a reopen, the scheduler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MusicReader5.Tests
{
    public class DataTests
    {
        public DataTests()
        {
            DatabaseAccess.init();
        }

        [Fact]
        public void PageSqlGivesJsonRowsAndErrors()
        {
            Settings.setLong("json probe", 7);
            Settings.setString("json probe", "it's \"here\"");

            JArray rows = JArray.Parse(Sql2JsonProcessor.SQL2JSON("SELECT name, int_value, string_value FROM settings WHERE name='json probe'"));
            JObject row = Assert.IsType<JObject>(Assert.Single(rows));
            Assert.Equal("json probe", (string)row["name"]);
            Assert.Equal(JTokenType.String, row["int_value"].Type);
            Assert.Equal("7", (string)row["int_value"]);
            Assert.Equal("it's \"here\"", (string)row["string_value"]);

            Assert.Equal("[]", Sql2JsonProcessor.SQL2JSON("SELECT * FROM folder WHERE current = 1"));
            Assert.Equal("SUCCESS", (string)JObject.Parse(Sql2JsonProcessor.SQL2JSON("UPDATE folder SET current = 0"))["Result"]);
            string error = (string)JObject.Parse(Sql2JsonProcessor.SQL2JSON("SELECT * FROM no_such_table"))["Error"];
            Assert.Contains("no_such_table", error);
        }

        [Fact]
        public void BookmarkRoundTrip()
        {
            long pieceId = DatabaseAccess.generateUniqueID();
            var bookmark = new Bookmark("first", pieceId, 3, 0.1, 0.2, 0.3, 0.4);
            Bookmark read = Bookmark.getBookmark(bookmark.id);
            Assert.Equal("first", read.name);
            Assert.Equal(3, read.page);
            Assert.Equal(0.2, read.y);

            read.name = "second";
            read.update();
            read.insert();
            Assert.Equal("second", Assert.Single(Bookmark.getCurrentBookmarks(pieceId)).name);

            read.delete();
            Assert.Null(Bookmark.getBookmark(bookmark.id));
            Assert.Empty(Bookmark.getCurrentBookmarks(pieceId));
        }

        [Fact]
        public void SettingsSurviveReopen()
        {
            Assert.True(Settings.isFirstStart());
            string[] array = { "a,b", "", "quote \" and \\", "ü" };
            Settings.setInt("Library Scroll Top", 42);
            Settings.setInt("Library Scroll Top", 43);
            Settings.setLong(Settings.annotation_symbol_id_long, DatabaseAccess.generateUniqueID());
            long symbol = Settings.getLong(Settings.annotation_symbol_id_long, 0);
            Settings.setString(Settings.user_name_string, "Ann ü");
            Settings.setStringArray(Settings.open_file_list_command, array);
            Settings.setStringArray("null array", null);
            Settings.setString("removed", "x");
            Settings.removeSetting("removed");

            DatabaseAccess.database.database.Close();
            DatabaseAccess.database = null;
            DatabaseAccess.init();

            Assert.True(File.Exists(Path.Combine(FolderConfig.getRootDocumentFolder(), "db_adonet2.db")));
            Assert.Equal(43, Settings.getInt("Library Scroll Top", 0));
            Assert.Equal(symbol, Settings.getLong(Settings.annotation_symbol_id_long, 0));
            Assert.Equal("Ann ü", Settings.getString(Settings.user_name_string));
            Assert.Equal(array, Settings.getStringArray(Settings.open_file_list_command, null));
            Assert.Null(Settings.getStringArray("null array", new string[0]));
            Assert.Null(Settings.getString("removed"));
            Assert.Equal(0.5, Settings.getDouble("never set", 0.5));
            Assert.Equal("1", (string)DatabaseAccess.sqlite.ExecQuery("SELECT COUNT(*) FROM settings WHERE name='Library Scroll Top'").TableResult.Rows.First.Value[0]);
        }

        [Fact]
        public void UniqueIdsGrow()
        {
            var ids = new HashSet<long>();
            long last = 0;
            for (int i = 0; i < 5000; i++)
            {
                long id = DatabaseAccess.generateUniqueID();
                Assert.True(id > last);
                Assert.True(ids.Add(id));
                last = id;
            }
            Assert.InRange(DatabaseAccess.currentTimeMillis(), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 1000);
        }

        [Fact]
        public void SchedulerRunsNestedActionsInOrder()
        {
            DatabaseActionScheduler scheduler = DatabaseActionScheduler.instance();
            var order = new List<string>();
            Task run = Task.Run(() =>
            {
                scheduler.performActionAsync(() => order.Add("async"));
                scheduler.performActionAndWait(() =>
                {
                    Assert.True(Monitor.IsEntered(DatabaseActionScheduler.sqlLock()));
                    scheduler.performActionAndWait(() => order.Add("nested"));
                    DatabaseAccess.database.Query<Bookmark>("SELECT * FROM bookmark");
                    order.Add("outer");
                });
                lock (DatabaseActionScheduler.sqlLock())
                {
                    scheduler.performActionAndWait(() => order.Add("under lock"));
                    Settings.setInt("frame", 1);
                }
            });
            Assert.True(run.Wait(10000), "deadlock");
            Assert.Equal(new[] { "async", "nested", "outer", "under lock" }, order);
            Assert.Throws<InvalidOperationException>(() => scheduler.performActionAndWait(() => throw new InvalidOperationException()));
        }
    }
}

/*
 * Stores pen and marker strokes for one page of a piece in the annotation_stroke table, each row
 * with a revision number and a current flag. Undo and redo work by copying the page's current
 * strokes into a new revision and switching which revision is current. A stroke's points live as
 * JSON in points_json and, once touched, in points_cache; reading points_json or calling update
 * writes the cache back, and any change to the points drops the vertex list cached for drawing.
 * Static methods read the current strokes, clone, switch or prune revisions, and migrate rows from
 * an older object-per-point JSON format to arrays of [x,y] pairs. createNewRevision and
 * undoRevision share a lock and a set of pages awaiting cleanup.
 */
using System;
using System.Collections.Generic;
using Cocos2D;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using Android.OS;
using SQLite;
using Microsoft.Xna.Framework.Graphics;
using Mono.Data.Sqlite;
using Sql2Json;
using Newtonsoft.Json;
using Android.App;
using MusicReader5_DB;

namespace MusicReader5_DB
{
    [Table("annotation_stroke")]
    public class AnnStroke : AbstractDBObject
    {
        /// <summary>
        /// LIKE patterns that match the older format, a JSON array of objects whose first field is
        /// X; the newer format is an array of [x,y] pairs.
        /// </summary>
        private static String likeStringOldFormat = "[{\"X\":%";

        private static String likeStringOldFormatEnd = "%}]";

        [PrimaryKey]
        [Column("id")]
        public long id { get; set; }

        public long piece_id { get; set; }

        public int page { get; set; }

        public int revision { get; set; }

        public int current { get; set; }

        [MaxLength(20)]
        public String color { get; set; }

        public Double thickness { get; set; }

        private String points_json_;

        private bool encodingProblem = false;

        /// <summary>
        /// Reading re-serialises points_cache when it is loaded, so the column always reflects
        /// in-memory edits. As a side effect, it also clears the vertex cache.
        /// </summary>
        public String points_json
        {
            get
            {
                if (points_cache != null)
                {
                    points_json_ = jsonSerialize(points_cache);
                }
                cleanCache();
                return points_json_;
            }
            set
            {
                // A first character above 127 marks text that was stored as UTF-16 instead of
                // single-byte characters. Each code unit is turned back into its two bytes, which
                // are read as ASCII, and the result is cut after the first ']'. When no ']' is
                // found, IndexOf gives -1 and the result is an empty string.
                if (value != null && value.Length > 0 && value[0] > 127)
                {
                    encodingProblem = true;
                    //There was a problem with how the data was stored. It should be magnitudes of 0-127
                    //but it was converting the data set into UTF-16 and thus loading an issue
                    byte[] bytesOut = System.Text.Encoding.Unicode.GetBytes(value);
                    String str = System.Text.Encoding.ASCII.GetString(bytesOut);
                    int pos = str.IndexOf("]");
                    str = str.Substring(0, pos + 1);
                    points_json_ = str;
                    return;
                }
                points_json_ = value;
            }
        }

        /// <summary>
        /// getCurrentStrokes checks this to save the repaired text through update.
        /// </summary>
        public bool hasEncodingProblem()
        {
            return encodingProblem;
        }

        /// <summary>
        /// Every constructor that takes arguments inserts the row at once through
        /// finishConstructor, so creating a stroke also writes it.
        /// </summary>
        public AnnStroke(long piece_id, int page)
        {
            this.piece_id = piece_id;
            this.page = page;
            this.revision = getCurrentRevisionNumber(piece_id, page);
            this.current = 1;

            standardColorThickness();
            finishConstructor();
        }

        public AnnStroke(long piece_id, int page, int revision, bool current)
        {
            this.piece_id = piece_id;
            this.page = page;
            // A revision of 0 or less falls back to the page's current revision.
            if (revision > 0)
            {
                this.revision = revision;
            }
            else
            {
                this.revision = getCurrentRevisionNumber(piece_id, page);
            }
            this.current = 0;
            if (current)
            {
                this.current = 1;
            }

            standardColorThickness();
            finishConstructor();

        }

        public AnnStroke(long piece_id, int page, String color, double thickness)
        {
            this.piece_id = piece_id;
            this.page = page;
            this.revision = getCurrentRevisionNumber(piece_id, page);
            this.current = 1;
            this.color = color;
            this.thickness = thickness;

            finishConstructor();

        }

        public AnnStroke(long piece_id, int page, String color, double thickness, int revision)
        {
            this.piece_id = piece_id;
            this.page = page;
            this.revision = revision;
            this.current = 1;
            this.color = color;
            this.thickness = thickness;

            finishConstructor();
        }

        /// <summary>
        /// Marker mode defaults to yellow at alpha 100 with thickness 0.032, and every other mode
        /// to opaque blue with thickness 0.002. Stored per-mode settings override both.
        /// </summary>
        private void standardColorThickness()
        {

            int mode = Settings.getInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
            int alpha = 255;
            if (mode == Settings.annotation_mode_marker)
            {
                alpha = 100;
            }

            String[] colorText = new String[] { "0", "0", "255", alpha.ToString() };
            if (mode == Settings.annotation_mode_marker)
            {
                colorText = new String[] { "255", "255", "0", alpha.ToString() };
            }
            String[] colorT = Settings.getStringArray(Settings.annotation_color_string_array + mode, colorText);
            this.color = new CCColor4B(int.Parse(colorT[0]), int.Parse(colorT[1]), int.Parse(colorT[2]), int.Parse(colorT[3])).ToString();
            
            double alphaThickness = 0.002;
            if (mode == Settings.annotation_mode_marker)
            {
                alphaThickness = 0.032;
            }
            this.thickness = Settings.getDouble(Settings.annotation_thickness_double + mode, alphaThickness);
        }

        private void finishConstructor()
        {
            this.id = DatabaseAccess.generateUniqueID();
            DatabaseAccess.database.Insert(this);
        }
        /// <summary>
        /// Parameterless form for ExecuteQuery to build instances; it assigns an id but inserts
        /// nothing.
        /// </summary>
        public AnnStroke()
        {
            this.id = DatabaseAccess.generateUniqueID();
        }

        /// <summary>
        /// Returns the cached list itself, so changes a caller makes to it show up the next time
        /// the stroke is serialised.
        /// </summary>
        public List<CCPoint> getPoints()
        {
            loadPointsCache();
            return points_cache;
        }

        /// <summary>
        /// Parses either format, writes the points back as [x,y] pairs and drops the cache. The row
        /// is not saved until update is called.
        /// </summary>
        public void convertPointsJSON()
        {
            loadPointsCache();
            if (points_cache != null)
            {
                points_json = jsonSerialize(points_cache);
            }
            points_cache = null;
        }

        /// <summary>
        /// Cached points are serialised before base.update so the saved row includes them.
        /// </summary>
        public void update()
        {
            if (points_cache != null)
            {
                points_json = jsonSerialize(points_cache);
            }
            cleanCache();

            base.update();
        }

        public CCPoint addPoint(float x, float y)
        {
            CCPoint point = new CCPoint(x, y);

            loadPointsCache();
            // Once the cache holds more than 1000 points, new ones are dropped but still returned.
            // A point is still added at a count of 1000, so at most 1001 are kept.
            if (points_cache.Count > 1000)
            {
                //Bad usually indicates bad gesture
                return point;
            }
            points_cache.Add(point);
            cleanCache();
            return point;
        }
        private String jsonSerialize(List<CCPoint> points)
        {
            float[][] array = new float[points.Count][];
            int i = 0;
            foreach (CCPoint tpoint in points)
            {
                // Rounding to 5 decimals keeps the JSON short: (0.1234567, 0.5) is stored as
                // [0.12346,0.5].
                array[i] = new float[]{
                    (float)System.Math.Round(tpoint.X, 5),
                    (float)System.Math.Round(tpoint.Y, 5)
                };
                i++;
            }
            return JsonConvert.SerializeObject(array);
        }

        private List<CCPoint> jsonDeserialize(String json)
        {
            List<CCPoint> points = new List<CCPoint>();
            // Text of 5 characters or fewer gives an empty list. The old format is recognised by
            // 'X' at index 3, as in the opening [{"X":.
            if (json.Length > 5)
            {
                if (json[3] == 'X')
                {
                    List<JSONPoint> jsonPoints = JsonConvert.DeserializeObject<List<JSONPoint>>(json);
                    if (jsonPoints != null)
                    {
                        foreach (JSONPoint p in jsonPoints)
                        {
                            points.Add(new CCPoint(p.X, p.Y));
                        }
                    }
                }
                else
                {
                    float[][] array = JsonConvert.DeserializeObject<float[][]>(json);

                    //convert back into a list
                    foreach (float[] f in array)
                    {
                        points.Add(new CCPoint(f[0], f[1]));
                    }
                }
            }
            return points;
        }

        private void loadPointsCache()
        {

            if (points_cache == null)
            {
                // A stroke with no stored JSON starts with an empty list. Unreadable JSON is
                // logged and also treated as empty, so the next serialisation overwrites it.
                if (points_json == null)
                {
                    points_cache = new List<CCPoint>();
                    return;
                }
                try
                {
                    points_cache = jsonDeserialize(points_json);
                }
                catch (System.Exception e)
                {
                    points_cache = new List<CCPoint>();
                    DebugPrinter.printToConsole("Points Annotation Issue:" + e.StackTrace + "-" + e.Message);
                }
            }
        }

        /// <summary>
        /// The shape of one point in the older JSON format, used only when reading it.
        /// </summary>
        private class JSONPoint {
            public JSONPoint()
            {

            }
            public JSONPoint(CCPoint p)
            {
                X = p.X;
                Y = p.Y;
            }
            public float X;
            public float Y;

            public static CCPoint toCCPoint(JSONPoint p)
            {
                return new CCPoint(p.X, p.Y);
            }
        }

        public void deletePoint(CCPoint p)
        {
            loadPointsCache();
            // Removes only the first entry equal to p; nothing changes if none matches.
            points_cache.Remove(p);
            cleanCache();

        }
        public static CCPoint convertCCPointToAbsolute(CCPoint p, float width, float height)
        {
            // Scales page-relative coordinates to pixels: (0.5, 0.25) on an 800 by 600 area
            // becomes (400, 150).
            return new CCPoint((float)(width * p.X), (float)(height * p.Y));
        }

        public static List<AnnStroke> getCurrentStrokes(long piece_id, int page)
        {
            // page-1<page<page+1 on an integer column selects exactly this page. Rows come back
            // lowest id first.
            List<AnnStroke> list = DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_stroke` WHERE piece_id=?" +
                              " AND current>? AND ?<page AND page<? ORDER BY id ASC, revision DESC;", piece_id, 0, page - 1, page + 1).ExecuteQuery<AnnStroke>();
            if (list.Count > 0)
            {
                // The first row's revision, that of the lowest-id current stroke, becomes the
                // revision that every other current stroke is brought into.
                int max_rev = list[0].revision;
                AnnStroke[] tlistArray = list.ToArray();
                foreach (AnnStroke l in tlistArray)
                {
                    
                    // update re-serialises the repaired points so the fixed text is saved.
                    if (l.hasEncodingProblem())
                    {
                        //Fix the issue.
                        l.update();
                    }
                    if (l.revision != max_rev)
                    {
                        //Check if it is identical to one in another revision
                        bool foundAdditional = false;
                        // A current stroke in another revision loses its current flag, is saved,
                        // and is dropped from the result.
                        l.current = 0;
                        l.update();
                        list.Remove(l);

                        // The stroke is copied only when no fetched stroke in a different revision
                        // has the same points_json text. A match in any other revision, including
                        // max_rev, prevents the copy.
                        foreach (AnnStroke annStroke1 in tlistArray)
                        {
                            if (annStroke1.revision != l.revision && annStroke1.points_json.Equals(l.points_json))
                            {
                                foundAdditional = true;
                                break;
                            }
                        }

                        if (!foundAdditional)
                        {
                            //COPY STROKE INTO THE CURRENT REVISION
                            AnnStroke str = new AnnStroke(l.piece_id, l.page, l.color, l.thickness, max_rev);
                            foreach (CCPoint p in l.getPoints())
                            {
                                str.addPoint(p.X, p.Y);
                            }

                            str.current = 1;
                            str.update();
                            list.Add(str);
                        }
                    }
                }
            }

            // When the page has nothing current, a placeholder with two (-1,-1) points is created.
            // Callers therefore always get at least one stroke, and the page gains a current
            // revision.
            if (list.Count == 0)
            {
                //create 
                AnnStroke s = new AnnStroke(piece_id, page, getCurrentRevisionNumber(piece_id, page), true);
                s.addPoint(-1, -1);
                s.addPoint(-1, -1);
                list.Add(s);
                s.update();
            }

            return list;
        }

        /// <summary>
        /// Selects at most limit old-format rows, converts those whose JSON ends with }], and saves
        /// all selected rows in one transaction on the scheduler. Returns how many rows were
        /// selected.
        /// </summary>
        public static int updateStrokeFormat(int limit)
        {
            Object[] argsOLD = { likeStringOldFormat, likeStringOldFormatEnd, limit };
            SQLiteCommand command = DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_stroke` WHERE points_json LIKE ? AND points_json LIKE ? LIMIT ?;", argsOLD);
            List<AnnStroke> list = command.ExecuteQuery<AnnStroke>();
            int cnt = list.Count;
            foreach (AnnStroke stroke in list)
            {
                if (stroke.points_json != null && stroke.points_json.EndsWith("}]"))
                {
                    stroke.convertPointsJSON();
                }
            }
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {
                DatabaseAccess.database.BeginTransaction();
                foreach (AnnStroke stroke in list)
                {
                    stroke.update();

                }
                DatabaseAccess.database.Commit();
            });

            return cnt;
        }

        public static int countToUpdateStrokeFormat()
        {
            int item_count = 0;
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {
                // Counts rows matching only the opening pattern, so the count can include rows
                // that the two-pattern checks skip. The first cell is read as a string and parsed.
                SqlResult result = DatabaseAccess.sqlite.ExecQuery("SELECT COUNT(*) FROM `annotation_stroke`" +
                       " WHERE points_json LIKE '" + likeStringOldFormat + "';");
                String item_count_str = (String)result.TableResult.Rows.First.Value.ItemArray[0];
                item_count = int.Parse(item_count_str);
            });
            return item_count;
        }

        public static bool needsToUpdateStrokeFormat()
        {
            bool found = false;
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {
                // limit 0,1 stops at the first matching row, since only existence is needed.
                SqlResult result = DatabaseAccess.sqlite.ExecQuery("SELECT * FROM `annotation_stroke`" +
                       " WHERE points_json LIKE '" + likeStringOldFormat + "' " +
                       "AND points_json LIKE '" + likeStringOldFormatEnd + "' limit 0,1;");
                found = result.TableResult.Rows.Count > 0;
            });
            return found;
        }

        public static List<AnnStroke> getStrokes(long piece_id, int page, int revision)
        {
            // Each pair of strict bounds on integers is an equality test: revision 3 gives
            // revision>2 AND revision<4. The current flag is not checked.
            return DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_stroke` WHERE piece_id=" + piece_id +
                                                         " AND revision>" + (revision - 1) + " AND revision<" + (revision + 1) +
                                                         " AND page>" + (page - 1) + " AND page<" + (page + 1),
                    new object[0]).ExecuteQuery<AnnStroke>();
        }

        public static int getCurrentRevisionNumber(long piece_id, int page)
        {
            // Returns the highest revision among current rows, or 1 when none exists.
            String query = "SELECT * FROM `annotation_stroke` WHERE piece_id=" + piece_id +
                         " AND " + (page - 1) + "<page AND page<" + (page + 1) +
                         " AND current>0 ORDER BY revision DESC LIMIT 0, 1";

            List<AnnStroke> annList =
             DatabaseAccess.database.CreateCommand(query, new object[0]).ExecuteQuery<AnnStroke>();
            if (annList.Count == 0)
            {
                return 1;
            }

            return annList[0].revision;
        }

        /// <summary>
        /// Under lock_revision, it first prunes the page if an undo asked for it. It then copies
        /// every current stroke into current_revision+1 and makes the copies current, so for
        /// current_revision 4 the new strokes get revision 5.
        /// </summary>
        public static void createNewRevision(long piece_id, int page, int current_revision)
        {
            int actual_revision = current_revision;
            lock (lock_revision)
            {
                long timems = DatabaseAccess.currentTimeMillis();
                int new_revision = actual_revision + 1;

                String pageKey = piece_id + ":" + page;
                if (cleanUpRevisions || pendingCleanUpPages.Contains(pageKey))
                {
                    // Clearing the global flag serves whichever page comes first. Undone pages
                    // also stay in pendingCleanUpPages until their own next revision, so none is
                    // skipped.
                    cleanUpRevisions = false;
                    pendingCleanUpPages.Remove(pageKey);
                    // Pruning against the old revision deletes any revisions above it, which drops
                    // the redo history left by an undo.
                    cleanUpRevisionsOutsideRange(piece_id, page, actual_revision);
                }
                long ts = DatabaseAccess.currentTimeMillis();

                cloneCurrentRevision(piece_id, page, new_revision, true);
                long te = DatabaseAccess.currentTimeMillis();
                long me = DatabaseAccess.currentTimeMillis();
                DebugPrinter.printToConsole("Create New Revision:" + (ts - timems) + "-" + (te - ts) + "-" + (me - te));
            }
        }

        public static void cleanUpRevisionsOutsideRange(long piece_id, int page, int currentRevision)
        {
            // Keeps revisions from currentRevision-10 up to currentRevision. For 15 it deletes
            // revisions below 5 and above 15; for 4 the floor becomes 0.
            int minRevision = currentRevision - 10;
            int maxRevision = currentRevision ;
            if (minRevision < 0){
                minRevision = 0;
            }
            String where = " piece_id=" + piece_id +
                            " AND (revision<" + minRevision + " OR " + maxRevision + "<revision) " +
                            " AND " + (page - 1) + "<page AND page<" + (page + 1);

            String query = "DELETE FROM `annotation_stroke` WHERE " + where + ";";
            DatabaseAccess.sqlite.ExecNonQuery(query);
        }

        private static object lock_revision = new object();
        public static bool cleanUpRevisions = false;
        private static HashSet<String> pendingCleanUpPages = new HashSet<String>();

        /// <summary>
        /// Works on raw rows so every column is copied without building objects; each copied row
        /// gets a fresh id and target_revision.
        /// </summary>
        private static void cloneCurrentRevision(long piece_id, int page, int target_revision, bool makeCloneCurrent)
        {
            long st = DatabaseAccess.currentTimeMillis();
            String where = " piece_id=" + piece_id +
                            " AND current>0 AND " + (page - 1) + "<page AND page<" + (page + 1);

            String query = "SELECT * FROM `annotation_stroke` WHERE " + where + " ORDER BY id ASC;";

            SqlResult result = DatabaseAccess.sqlite.ExecQuery(query);
            int count = result.TableResult.Rows.Count;
            if (count < 1)
            {
                return;
            }
            string[] columnNames = result.TableResult.Columns.ToArray();
            int id_index = Array.IndexOf(columnNames, "id");
            int revision_index = Array.IndexOf(columnNames, "revision");
            int current_index = Array.IndexOf(columnNames, "current");

            List<object[]> data = new List<object[]>(count);

            List<long> oldIds = new List<long>(count);
            List<long> newIds = new List<long>(count);

            LinkedList<DataRow>.Enumerator list_enumerator = result.TableResult.Rows.GetEnumerator();
            for (int settingIndex = 0; settingIndex < count; settingIndex++)
            {
                list_enumerator.MoveNext();
                long newid = DatabaseAccess.generateUniqueID();
                long oldid = createNewStroke(id_index, revision_index, current_index, columnNames.Length, list_enumerator.Current.ItemArray, target_revision, data, newid, makeCloneCurrent);

                oldIds.Add(oldid);
                newIds.Add(newid);

            }

            long t2 = DatabaseAccess.currentTimeMillis();
            DatabaseAccess.database.BeginTransaction();
            // Inside the transaction, the old rows lose their current flag before the copies go
            // in, so only the copies end up current.
            if (makeCloneCurrent)
            {
                DatabaseAccess.database.Execute("UPDATE `annotation_stroke` SET current=0 " +
                                    " WHERE piece_id=? AND current>? AND ?<page AND page<?;", piece_id, 0, page - 1, page + 1);
            }
            long t3 = DatabaseAccess.currentTimeMillis();
            insertIntoDB(data, "annotation_stroke");

            DatabaseAccess.database.Commit();
            long t4 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Clone Revision Delay2:" + (t2 - st) + "-" + (t3 - t2) + "-" + (t4 - t3));
        }

        //Clone all strokes of source_revision
        private static void cloneRevision(long piece_id, int page, int source_revision, int target_revision, bool makeCloneCurrent)
        {
            long st = DatabaseAccess.currentTimeMillis();
            String where = " piece_id=" + piece_id +
                            " AND " + (page - 1) + "<page AND page<" + (page + 1) +
                             " AND revision>" + (source_revision - 1) + " AND revision<" + (source_revision + 1) + " ";

            String query = "SELECT * FROM `annotation_stroke` WHERE " + where + " ORDER BY id ASC;";

            SqlResult result = DatabaseAccess.sqlite.ExecQuery(query);
            int count = result.TableResult.Rows.Count;
            if (count < 1)
            {
                return;
            }
            long t1 = DatabaseAccess.currentTimeMillis();
            string[] columnNames = result.TableResult.Columns.ToArray();
            int id_index = Array.IndexOf(columnNames, "id");
            int revision_index = Array.IndexOf(columnNames, "revision");
            int current_index = Array.IndexOf(columnNames, "current");

            List<object[]> data = new List<object[]>(count);

            List<long> oldIds = new List<long>(count);
            List<long> newIds = new List<long>(count);

            LinkedList<DataRow>.Enumerator list_enumerator = result.TableResult.Rows.GetEnumerator();
            for (int settingIndex = 0; settingIndex < count; settingIndex++)
            {
                list_enumerator.MoveNext();
                long newid = DatabaseAccess.generateUniqueID();
                long oldid = createNewStroke(id_index, revision_index, current_index, columnNames.Length, list_enumerator.Current.ItemArray, target_revision, data, newid, makeCloneCurrent);

                oldIds.Add(oldid);
                newIds.Add(newid);

            }
            long t2 = DatabaseAccess.currentTimeMillis();
            DatabaseAccess.database.BeginTransaction();
            insertIntoDB(data, "annotation_stroke");

            DatabaseAccess.database.Commit();
            long t3 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Clone Revision Delay2:" + (t1 - st) + "-" + (t2 - t1) + "-" + (t3 - t2));

        }

        /// <summary>
        /// Packs rows into multi-row INSERT statements that stay within SQLite's common limit of
        /// 999 bound parameters. Values are given by position, so each row array must follow the
        /// table's column order, as rows from SELECT * on the same table do.
        /// </summary>
        private static void insertIntoDB(List<object[]> items, String table)
        {
            if (items.Count == 0) return;
            int rows = items.Count;
            int rowItems = items[0].Length;
            int max_param = 999 - rowItems;


            List<String> groups = new List<string>((int)System.Math.Ceiling(max_param / (double)rowItems));

            List<string> tops = new List<string>();

            for (int i = 0; i < rowItems; i++)
            {
                tops.Add("?");
            }
            string rowSQLString = "(" + String.Join(",", tops) + ")" ;
            List<object> fullList = new List<object>(max_param);

            string rowPre = "INSERT INTO '" + table + "' VALUES ";
            for (int i = 0; i < rows; i++)
            {
                foreach (object o in items[i])
                {
                    fullList.Add(o);
                }
                groups.Add(rowSQLString);


                // Flushes once the parameter count passes 999 minus one row's width, so a batch
                // never exceeds 999. With 9 columns the flush comes after 111 rows, at exactly 999
                // parameters; the last row always flushes the remainder.
                if (fullList.Count > max_param || i >= rows - 1)
                {
                    DatabaseAccess.database.Execute(rowPre + String.Join(",", groups) + ";", fullList.ToArray());
                    groups.Clear();
                    fullList.Clear();
                }
            }
        }

        /// <summary>
        /// Copies a raw row and replaces its id, revision and current flag, which is stored as "1"
        /// or "0". The copy is added to data, and the original id is returned.
        /// </summary>
        private static long createNewStroke(int id_index, int revision_index, int current_index, int column_count, List<object> row_items, long new_revision, List<object[]> data, long newId, bool current)
        {
            long oldId = long.Parse(row_items[id_index].ToString());
            object[] newRow = row_items.ToArray();
            newRow[id_index] = newId;
            newRow[revision_index] = new_revision;
            newRow[current_index] = "1";
            if (!current)
            {
                newRow[current_index] = "0";
            }
            data.Add(newRow);
            return oldId;
        }

        /// <summary>
        /// Clearing every current flag on the page and then setting it on all rows of the given
        /// revision, in one transaction, leaves exactly that revision current.
        /// </summary>
        private static void makeRevisionCurrent(long piece_id, int page, int revision)
        {
            DatabaseAccess.database.BeginTransaction();
            DatabaseAccess.database.CreateCommand("UPDATE `annotation_stroke` SET current=0 " +
                                " WHERE piece_id=? AND current>? AND ?<page AND page<?;", piece_id, 0, page - 1, page + 1).
                                                                                    ExecuteNonQuery();
            DatabaseAccess.database.CreateCommand("UPDATE `annotation_stroke` SET current=1 " +
                                   " WHERE piece_id=? AND ?<page AND page<? AND revision>? AND revision<?;", piece_id, page - 1, page + 1, revision - 1, revision + 1).
                                                                                           ExecuteNonQuery();
            DatabaseAccess.database.Commit();
        }

        public static void undoRevision(long piece_id, int page)
        {
            int current_revision = getCurrentRevisionNumber(piece_id, page);
            // getCurrentRevisionNumber returns 1 rather than 0 for a page with nothing current, so
            // this return applies only when current rows carry revision 0.
            if (current_revision == 0)
            {
                return;
            }

            int new_revision = current_revision - 1;

            // An empty target revision gets a placeholder stroke so the undo still has a current
            // revision to show.
            if (getStrokes(piece_id, page, new_revision).Count == 0)
            {
                //There was no revisions. Make a dummy revision to handle
                AnnStroke str = new AnnStroke(piece_id, page, new_revision, true);
                // Set again because the constructor swaps a revision of 0 or less for the current
                // one; update then saves the intended value.
                str.revision = new_revision;
                str.addPoint(-1, -1);
                str.addPoint(-1, -1);
                str.update();
            }

            makeRevisionCurrent(piece_id, page, new_revision);

            // The page is queued so that its next createNewRevision deletes the revisions above
            // the one undone to.
            lock (lock_revision)
            {
                pendingCleanUpPages.Add(piece_id + ":" + page);
            }
            cleanUpRevisions = true;
        }

        public static void redoRevision(long piece_id, int page)
        {
            int current_revision = getCurrentRevisionNumber(piece_id, page);

            int next_revision = current_revision + 1;
            // Redo moves forward only if the next revision still has rows, which cleanup after a
            // new edit removes.
            if (getStrokes(piece_id, page, next_revision).Count > 0)
            {
                makeRevisionCurrent(piece_id, page, next_revision);
            }
        }


        /// <summary>
        /// Clears only the vertex cache; the point cache is kept.
        /// </summary>
        public void cleanCache()
        {
            verticesListCache = null;
        }
        public int getColorAlpha()
        {
            return CCColor4B.Parse(color).A;
        }
        private List<CCPoint> points_cache = null;
        /// <summary>
        /// A vertex list built elsewhere for drawing. It is set through setVerticesListCache and
        /// cleared whenever the points may have changed.
        /// </summary>
        private List<VertexPositionColor> verticesListCache = null;
        public void setVerticesListCache(List<VertexPositionColor> verticesListCache)
        {
            this.verticesListCache = verticesListCache;
        }
        public List<VertexPositionColor> getVerticesListCache()
        {
            return verticesListCache;
        }
    }
    /// <summary>
    /// Pairs a revision number with its strokes and holds data only.
    /// </summary>
    public class StrokeRevisionInfo
    {
        public int revisionNumber;
        public List<AnnStroke> lines;
        public StrokeRevisionInfo(List<AnnStroke> l, int rev)
        {
            revisionNumber = rev;
            lines = l;
        }
    }
}

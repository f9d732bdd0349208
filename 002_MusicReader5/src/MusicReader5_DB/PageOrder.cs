/*
 * Stores, for each piece, the order in which PDF pages are shown. Each page_order row maps a
 * display position vpindex to a PDF page and carries visibility, clone and crop settings. Every
 * query sorts by vpindex and can be limited to visible rows through getVisibleSQL. The list query
 * also renumbers vpindex when it finds two equal values. getPageTurn finds or creates the
 * page_turn settings for one row and one view, with defaults adjusted for the crop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using MusicReader5;
using Sql2Json;
using Mono.Data.Sqlite;
using Cocos2D;

namespace MusicReader5_DB
{
    [Table("page_order")]
    public class PageOrder : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }
        public long piece_id { get; set; }
        public int vpindex { get; set; }
        public int page { get; set; }
        public bool visible { get; set; }
        public bool clone { get; set; }
        /// <summary>
        /// When above 0, getPageOrder_AnnPage returns this value instead of page.
        /// </summary>
        public int annotation_vpage { get; set; }
        public double crop_x { get; set; }
        public double crop_y { get; set; }
        public double crop_w { get; set; }
        public double crop_h { get; set; }


        /*
        Constructor that inserts a new PageOrder record for the pdf
        */
        public PageOrder(long piece_id, int vpindex, int page)
        {
            this.id = DatabaseAccess.generateUniqueID();
            this.piece_id = piece_id;
            this.vpindex = vpindex;
            this.page = page;
            this.clone = false;
            this.visible = true;
            this.annotation_vpage = 0;
            // The crop is stored as fractions of the page, so the defaults cover the whole page.
            this.crop_x = 0;
            this.crop_y = 0;
            this.crop_w = 1;
            this.crop_h = 1;

            DatabaseAccess.database.Insert(this);
        }

        /*
        Constructor for sqlite-net library to enumerate all records in database
        */
        public PageOrder() { this.id = DatabaseAccess.generateUniqueID(); }



        /*
        Should be obsoleted. use vpindex
        */
        public static int getPageOrder_Page(long piece_id, int index, bool visibleOnly)
        {
            // LIMIT index, 1 selects the row at the zero-based position index. When there is no
            // such row, the result is index plus 1, as if pages were unordered. Example: index 4
            // with only 3 rows gives 5.
            SqlResult sqlResult = DatabaseAccess.sqlite.ExecQuery("SELECT page " +
                    " FROM `page_order` WHERE `piece_id` = " + piece_id.ToString() + getVisibleSQL(visibleOnly) + " ORDER BY vpindex ASC" +
                    " LIMIT " + index.ToString() + ", 1; ");

            if (sqlResult.TableResult.Rows.Count > 0)
            {
                // SqlResult gives the column back as a string, so it is cast and parsed.
                return int.Parse((string)sqlResult.TableResult.Rows.First.Value.ItemArray[0]);
            }

            return index + 1;
        }


        /*
        Should be obsoleted. use vpindex
        */
        public static int getPageOrder_AnnPage(long piece_id, int index, bool visibleOnly)
        {
            SqlResult sqlResult = DatabaseAccess.sqlite.ExecQuery("SELECT annotation_vpage, page " +
                   " FROM `page_order` WHERE `piece_id` = " + piece_id.ToString() + getVisibleSQL(visibleOnly) + " ORDER BY vpindex ASC" +
                   " LIMIT " + index.ToString() + ", 1;");

            if (sqlResult.TableResult.Rows.Count > 0)
            {
                int result = int.Parse((string)sqlResult.TableResult.Rows.First.Value.ItemArray[0]);
                // An annotation_vpage of 0 or less falls back to the PDF page number.
                if(result > 0)
                {
                    return result;
                }

                result = int.Parse((string)sqlResult.TableResult.Rows.First.Value.ItemArray[1]);
                return result;
            }

            return index + 1;
        }


        public static List<PageOrder> getPageOrderList(long piece_id, bool visibleOnly)
        {
            List<PageOrder> list = DatabaseAccess.database.Query<PageOrder>("SELECT *" +
                        " FROM `page_order` WHERE `piece_id` = " + piece_id.ToString() + getVisibleSQL(visibleOnly) + " ORDER BY vpindex ASC;");

            // Only neighbouring rows are compared, which is enough because the list is sorted by
            // vpindex. On a duplicate, the rows in this list are renumbered 0 to n-1 in their
            // current order and saved, then the query runs again. Example: 0, 1, 1, 2 becomes 0,
            // 1, 2, 3. With visibleOnly, only visible rows are renumbered.
            for (int i = 1; i < list.Count; i++)
            {
                PageOrder p1 = list[i - 1];
                PageOrder p2 = list[i];
                if (p1.vpindex == p2.vpindex)
                {
                    System.Diagnostics.Debug.WriteLine("getPageOrderList: corrupted vpindex:" + p1.vpindex + " rows resorting.");
                    for (int j = 0; j < list.Count; j++)
                    {
                        list[j].vpindex = j;
                        list[j].update();
                    }
                    return getPageOrderList(piece_id, visibleOnly);
                }
            }

            return list;
        }

        public static PageOrder getPageOrder(long piece_id, int index, bool visibleOnly)
        {
            List<PageOrder> list = DatabaseAccess.database.Query<PageOrder>("SELECT *" +
                        " FROM `page_order` WHERE `piece_id` = " + piece_id.ToString() + getVisibleSQL(visibleOnly) + " ORDER BY vpindex ASC;");

            // index is a zero-based position, and null is returned past the end.
            if(list.Count == 0 || list.Count <= index)
            {
                return null;
            }

            return list[index];
        }

        public static int getPageOrderCount(long piece_id, bool visibleOnly)
        {
            int count = 0;
            // Unlike the other queries here, the count runs through DatabaseActionScheduler, and
            // count is read after the call returns.
            MusicReader5_DB.DatabaseActionScheduler.instance().performActionAndWait(delegate ()
            {
                SqlResult sqlResult = DatabaseAccess.sqlite.ExecQuery("SELECT COUNT(id) " +
                        " FROM `page_order` WHERE `piece_id` = " + piece_id.ToString() + getVisibleSQL(visibleOnly) + ";");
                string list_count = (string)sqlResult.TableResult.Rows.First.Value.ItemArray[0];
                count = int.Parse(list_count);
            });
            return count;
        }


        private static string getVisibleSQL(bool visibleOnly)
        {
            string sql = "";
            if(visibleOnly)
            {
                // The leading and trailing spaces let this fragment be inserted between the piece
                // filter and ORDER BY.
                sql = " AND visible=1 ";
            }
            return sql;
        }

        public CCRect getCrop()
        {
            return new CCRect((float)crop_x, (float)crop_y, (float)crop_w, (float)crop_h);
        }

        /// <summary>
        /// Returns the first stored row for this page order and view. Otherwise it creates one,
        /// which the PageTurn constructor inserts, then sets defaults for the view and saves them
        /// with update. A view outside the four handled keeps all values at 0.
        /// </summary>
        public PageTurn getPageTurn(string view)
        {
            List<MusicReader5_DB.PageTurn> pt_list = MusicReader5_DB.DatabaseAccess.database.Query<PageTurn>("SELECT * FROM `page_turn`" +
                        " WHERE `page_order_id` = " + this.id + " AND `view` = ?", view);
            if (pt_list.Count > 0)
            {
                return pt_list[0];
            }


            PageTurn pt = new PageTurn(this.id, view);
            if (view == PageTurn.view_half)
            {
                pt.value_double1 = 0.5;        //middle of page 
                // Maps the middle of the cropped area onto the full page. Example: crop_y 0.2 and
                // crop_h 0.6 give 0.5, while crop_y 0 and crop_h 0.8 give 0.4.
                pt.value_double1 = pt.value_double1 * this.crop_h + this.crop_y;    //crop adjustment
            }
            else if (view == PageTurn.view_one)
            {
                pt.value_int1 = PageTurn.view_one_int1_whole;    //one = whole page automatic atempt
                pt.value_double1 = 0.5;        //middle of page 
                pt.value_double1 = pt.value_double1 * this.crop_h + this.crop_y;    //crop adjustment
            }
            else if (view == PageTurn.view_two)
            {
                pt.value_int1 = 0;   //page 0 of pdf
            }
            else if (view == PageTurn.view_automatic)
            {
                pt.value_int1 = PageTurn.view_one_int1_whole;   //atempt whole pdf first
                pt.value_int2 = 30;
            }

            pt.update();
            return pt;
        }


    }
}

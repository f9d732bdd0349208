/*
 * Stores bookmarks for a piece in the bookmark table and gives each one a letter label, an
 * on-screen rectangle and a page to jump to. Reads run through
 * DatabaseActionScheduler.performActionAndWait. getCurrentBookmarks also rewrites each stored page
 * number to match the current visible page order, then arranges the list line by line. The last
 * list loaded is kept in the static allBookmarks, and getLetter counts through it to number
 * unsigned bookmarks A, B and so on, so the letters depend on the piece loaded last. A bookmark is
 * tied either to a page_order row or to a plain page number, and both goToBookmark and the
 * per-page filter accept either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cocos2D;
using MusicReader5;
using MusicReader5_DB;
using SQLite;


namespace MusicReader5_DB
{
    [Table("bookmark")]
    public class Bookmark : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }
        [MaxLength(255)]
        public String name { get; set; }
        /// <summary>
        /// A non-empty sign is shown instead of a generated letter. Bookmarks whose sign is null or
        /// only whitespace are the ones counted when letters are numbered.
        /// </summary>
        public String sign { get; set; }
        public long piece_id { get; set; }
        public int page { get; set; }
        /// <summary>
        /// 0 means the bookmark is tied only to page. Otherwise getCurrentBookmarks keeps page in
        /// step with this row's position.
        /// </summary>
        public long page_order_id { get; set; }
        /// <summary>
        /// x, y, w and h are fractions of the screen size, with x and y as the centre of the
        /// rectangle and label.
        /// </summary>
        public double x { get; set; }
        public double y { get; set; }
        public double w { get; set; }
        public double h { get; set; }
        /// <summary>
        /// Set to 0 by both inserting constructors. getLinkedBookmark looks this id up and gets
        /// null when no row matches.
        /// </summary>
        public long linkto_bookmark_id { get; set; }

        /*
        Construct a bookmark with no annotation. Bookmark is visual only
        */ 
        public Bookmark(String name, long piece_id, long page_order_id, double x, double y, double w, double h)
        {
            this.id = DatabaseAccess.generateUniqueID();
            this.name = name;
            this.sign = "";
            this.piece_id = piece_id;
            this.page_order_id = page_order_id;
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
            this.linkto_bookmark_id = 0;
            
            DatabaseAccess.database.Insert(this);

            getCurrentBookmarks(piece_id);
        }

        /// <summary>
        /// Ties the bookmark to a page number only, since page_order_id stays 0.
        /// </summary>
        public Bookmark(String name, long piece_id, int page, double x, double y, double w, double h)
        {
            this.id = DatabaseAccess.generateUniqueID();
            this.name = name;
            this.sign = "";
            this.piece_id = piece_id;
            this.page = page;
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
            this.linkto_bookmark_id = 0;

            DatabaseAccess.database.Insert(this);

            // Refreshes the static allBookmarks so that getLetter numbering includes the new
            // bookmark.
            getCurrentBookmarks(piece_id);
        }


        /*
        Constructor for sqlite-net library to enumerate all records in database
        */
        public Bookmark()
        {
            this.id = DatabaseAccess.generateUniqueID();
        }


        public Bookmark getLinkedBookmark()
        {
            return getBookmark(this.linkto_bookmark_id);
        }

        public void goToBookmark()
        {
            // The position found is 1-based in the visible page order. A matching page_order id is
            // tried before page or annotation_vpage. If neither matches, DisplayMode is left
            // unchanged.
            List<PageOrder> poList = PageOrder.getPageOrderList(piece_id, true);
            for(int i=0; i<poList.Count; i++)
            {
                if(poList[i].id == this.page_order_id)
                {
                    MusicReader5.DisplayMode.loadPieceID = this.piece_id;
                    MusicReader5.DisplayMode.switchPageNumber = i+1;
                    return;
                }
            }
            //id not matched lets try page number
            for (int i = 0; i < poList.Count; i++)
            {
                if (poList[i].page == this.page || poList[i].annotation_vpage == this.page)
                {
                    MusicReader5.DisplayMode.loadPieceID = this.piece_id;
                    MusicReader5.DisplayMode.switchPageNumber = i + 1;
                    return;
                }
            }
        }

        public static Bookmark getBookmark(long id)
        {
            List<Bookmark> list = null;
            Action getAction = () =>
            {
                preloadFile = true;
                String sql = @"SELECT * FROM `bookmark` WHERE id='" + id.ToString() + "'";
                SQLiteCommand cmd = MusicReader5_DB.DatabaseAccess.database.CreateCommand(sql);
                list = cmd.ExecuteQuery<Bookmark>();
                preloadFile = false;
                return;
            };
            // list is read right after this call, so the code relies on the action having run by
            // the time it returns.
            DatabaseActionScheduler.instance().performActionAndWait(getAction);
            if (list.Count > 0)
            {
                return list[0];
            }
            // Returns null when no bookmark has this id.
            return null;
        }

        /*
        Returns ordered list Bookmarks relevent to given page
        */
        public static List<Bookmark> getCurrentBookmarks(long piece_id, int page, long page_order_id)
        {
            if(page<0)
            {
                return new List<Bookmark>();
            }
            List<Bookmark> all = getCurrentBookmarks(piece_id);
            List<Bookmark> result = new List<Bookmark>();
            // Bookmarks tied to a page_order row appear only where that row is shown, even if
            // their stored page differs. Example: a bookmark with page_order_id 0 and page 3
            // appears on page 3 whatever the order, while one with page_order_id 7 appears only
            // with page order 7.
            foreach(Bookmark bm in all)
            {
                if(bm.page_order_id == page_order_id)
                {
                    result.Add(bm);
                }
                else if(bm.page == page && bm.page_order_id == 0)
                {
                    result.Add(bm);
                }
            }
            return result;
        }


        /*
        Returns all Bookmarks for a piece in order
        */
        static bool preloadFile = false;
        /// <summary>
        /// Shared cache of the last list loaded by getCurrentBookmarks, for whichever piece was
        /// asked for last.
        /// </summary>
        static List<Bookmark> allBookmarks = new List<Bookmark>();
        public static List<Bookmark> getCurrentBookmarks(long piece_id)
        {
            List<Bookmark> list = null;
            Action getAction = () =>
            {
                preloadFile = true;
                // The rows come sorted by page and then by y descending, which is the order
                // GetLineOrderedList takes as given.
                String sql = @"SELECT * FROM `bookmark` WHERE piece_id='" + piece_id.ToString() + "' ORDER BY page,y DESC ";
                SQLiteCommand cmd = MusicReader5_DB.DatabaseAccess.database.CreateCommand(sql);
                list = cmd.ExecuteQuery<Bookmark>();
                preloadFile = false;
                return;
            };
            DatabaseActionScheduler.instance().performActionAndWait(getAction);

            PageOrder[] orderRecord = PageOrder.getPageOrderList(piece_id, true).ToArray();

            foreach (Bookmark b in list)
            {
                // Repairs the stored page of each bookmark tied to a page_order row. Example: if
                // page is 2 but the row with that page_order id is now third in the visible order,
                // page becomes 3 and the row is saved. If the id is not among the visible rows,
                // page is left as is.
                if (b.page_order_id > 0)
                {
                    int ind = b.page - 1;
                    long pageOrderId = b.page_order_id;
                    if (ind < 0 || ind >= orderRecord.Length || orderRecord[ind].id != pageOrderId)
                    {
                        for (int i = 0; i < orderRecord.Length; i++)
                        {
                            if (orderRecord[i].id == pageOrderId)
                            {
                                b.page = i + 1;
                                b.update();
                                break;
                            }
                        }
                    }
                }
            }


            // Overwrites the shared cache with this piece's list.
            allBookmarks = GetLineOrderedList(list);
            return  allBookmarks;
        }



        //ensure the returned list is in line order in addition to the page order already given
        private static List<Bookmark> GetLineOrderedList(List<Bookmark> list)
        {
            if (list.Count==0)
            {
                return list;
            }
            List<Bookmark> olist = new List<Bookmark>();
            while(list.Count != olist.Count)
            {
                bool about_first = true;
                double lineMinY = 0;
                double lineMaxY = 0;
                int page = 0;
                // startInsertInd is the index of the line's first bookmark. endInsertInd stays 0
                // when nothing joins, so the sort loop does not run. Example: if olist held 4
                // items and two join, the sort covers indexes 4 to 6.
                int startInsertInd = olist.Count;
                int endInsertInd = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    Bookmark b1 = list[i];
                    if (olist.Contains(b1))
                    {
                        continue;
                    }
                    if(about_first)
                    {
                        lineMinY = b1.y;
                        lineMaxY = b1.y + b1.h;
                        page = b1.page;
                        olist.Add(b1);
                        about_first = false;
                        continue;
                    }
                    double markMinY = b1.y;
                    double markMaxY = b1.y + b1.h;
                    if (b1.page != page)
                    {
                        continue;
                    }
                    if (lineMinY < markMinY && markMinY < lineMaxY || lineMinY < markMaxY && markMaxY < lineMaxY)
                    {
                        endInsertInd = olist.Count;
                        olist.Add(b1);
                        lineMinY = Math.Min(lineMinY, markMinY);
                        lineMaxY = Math.Max(lineMaxY, markMaxY);
                    }
                }
                //sort olist
                bool sorted = false;
                while (!sorted)
                {
                    sorted = true;
                    // This bubble sort runs only over the slice added in this pass, so earlier
                    // lines keep their order.
                    for (int i = startInsertInd + 1; i <= endInsertInd; i++)
                    {
                        if (olist[i-1].x > olist[i].x)
                        {
                            Bookmark tmp = olist[i];
                            olist[i] = olist[i - 1];
                            olist[i - 1] = tmp;
                            sorted = false;
                        }
                    }
                }
            }
            return olist;
        }

        /*
        Returns the rectagle on screen that the annotation takes up
        */
        public CCRect onScreenRect(float screenWidth, float screenHeight)
        {
            // The rectangle is centred on x and y, and its size is truncated to whole pixels.
            float annw = (int)(screenWidth * w);
            float annh = (int)(screenHeight * h);
            float ax = (float)(screenWidth * x);
            float ay = (float)(screenHeight * y);

            float realW = annw;
            float realH = annh;
            return new CCRect(ax - realW / 2, ay - realH / 2, realW, realH);
        }


        CCLabel ctf;
        int height_ctf;
        int width_ctf;
        /*
        Returns Cocos2D object for drawing onscreen and clicking
        */
        public CCLabel getObject(float screenWidth, float screenHeight)
        {

            try
            {

                // The letter's font size is half the bookmark's height in pixels. Unlike AnnText,
                // no density factor is applied.
                float size = (float)(screenHeight * h) / 2;

                if (ctf == null)
                {
                    ctf = new CCLabel(getLetter(), "Arial", size);
                }
                else
                {
                    ctf.Text = this.getLetter();
                    ctf.FontName = "Arial";
                    ctf.FontSize = size;
                }

                ctf.Color = CCColor3B.Red;
                ctf.Position = new CCPoint((float)(screenWidth * x), (float)(screenHeight * y));
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Bookmark Objects - getObjects: " + e.Message + "-" + e.StackTrace);
            }
            // On failure this returns whatever ctf already held, which may be null.
            return ctf;
        }

        public String getLetter()
        {
            if(this.sign!= null && this.sign.Length>0)
            {
                return this.sign;
            }
            // Reloads the cache when it is empty or belongs to another piece, judged by its first
            // entry only.
            if (Bookmark.allBookmarks.Count == 0 || Bookmark.allBookmarks[0].piece_id != this.piece_id)
            {
                Bookmark.getCurrentBookmarks(this.piece_id);
            }

            // w counts unsigned bookmarks up to and including this one, starting at -1 so the
            // first is 0. Example: 0 gives A and 25 gives Z. 26 gives s 0 and c 0, so "AA"; 27
            // gives "AB"; 52 gives "BA".
            int w = -1;
            for (int i = 0; i < Bookmark.allBookmarks.Count; i++)
            {
                if(Bookmark.allBookmarks[i].sign == null || Bookmark.allBookmarks[i].sign.Trim().Length==0)
                {
                    w = w + 1;
                }
                if (Bookmark.allBookmarks[i].id == this.id)
                {
                    if (w<26)
                    {
                        return ""+((char)(w + 65)); //first char is A
                    }
                    int s = (int)Math.Floor((double)w / 26) - 1;
                    int c = w % 26;
                    return "" + (char)(s + 65) + (char)(c + 65); //first char is A
                }
            }
            // Returned when this bookmark's id is not in the cached list.
            return "#";
        }


        public bool displayedOnScreen()
        {
            // True only after the label has been built and added to a parent node.
            return ctf != null && ctf.Parent != null;
        }

    }


}

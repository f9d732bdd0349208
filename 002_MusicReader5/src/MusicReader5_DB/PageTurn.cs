/*
 * Holds page-turn settings in the page_turn table, one row per page_order row and view string.
 * Each row has two int slots and two double slots whose meaning depends on the view. The
 * constructor inserts the row at once, and PageOrder.getPageTurn fills in defaults.
 * hasHalfPageTurn combines a global and a per-piece display mode setting with the page's setting
 * for the "one" view.
 */
using System;
using System.Linq;
using SQLite;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader5_DB
{
    [Table("page_turn")]
    public class PageTurn : AbstractDBObject
    {
        public static readonly String view_half = "half";
        public static readonly String view_one = "one";
        public static readonly String view_two = "two";
        public static readonly String view_automatic = "automatic";    //specific for devices without perminent display on second screen
        public static readonly String view_auto_half = "auto-half";    //temporary as accessed from automatic
        public static readonly String view_auto_one = "auto-one";    //temporary as accessed from automatic
        public static readonly String view_auto_two = "auto-two";    //temporary as accessed from automatic

        /// <summary>
        /// The values of value_int1 for the "one" view: whole page or half page.
        /// </summary>
        public static readonly int view_one_int1_whole = 0;
        public static readonly int view_one_int1_half = 1;

        [PrimaryKey, Column("id")]
        public long id { get; set; }
        public long page_order_id { get; set; }
        [MaxLength(15)]
        public String view { get; set; }
        public int value_int1 { get; set; }
        public int value_int2 { get; set; }
        public double value_double1 { get; set; }
        public double value_double2 { get; set; }

        /// <summary>
        /// Inserts the row straight away with every value slot at 0, so callers change fields and
        /// then call update.
        /// </summary>
        public PageTurn(long page_order_id, String view)
        {
            id = DatabaseAccess.generateUniqueID();
            this.page_order_id = page_order_id;
            this.view = view;
            this.value_int1 = 0;
            this.value_double1 = 0;
            this.value_int2 = 0;
            this.value_double2 = 0;

            DatabaseAccess.database.Insert(this);
        }

        /*
        Constructor for sqlite-net library to enumerate all records in database
        */
        public PageTurn()
        {
            this.id = DatabaseAccess.generateUniqueID();
        }


        public static bool hasHalfPageTurn(PageOrder po)
        {
            // This call can insert a page_turn row with defaults when the page has none for the
            // "one" view.
            PageTurn pt = po.getPageTurn(view_one);
            // The global setting defaults to pagedefined. A key with the piece id appended
            // overrides it for that piece. The result is true when the mode is nexthalf, or when
            // it is pagedefined and this page is set to half.
            int pdm_state = Settings.getInt(Settings.displaymode_state_int + Settings.displaymode_one.ToString(), Settings.displaymode_one_state_pagedefined);
            pdm_state = Settings.getInt(Settings.displaymode_state_int + Settings.displaymode_one.ToString() + po.piece_id.ToString(), pdm_state);
            return pdm_state == Settings.displaymode_one_state_nexthalf ||
                (pdm_state == Settings.displaymode_one_state_pagedefined && pt.value_int1 == view_one_int1_half);
        }
    }

}

/*
 * Stores text annotations placed on a page of a piece in the annotation_text table and turns them
 * into Cocos2D labels for display. The constructor that takes a piece and a page reads the page's
 * current revision, takes color, size and font from Settings, deletes the page's rows with a
 * higher revision and then inserts itself. The parameterless constructor only assigns an id.
 * Position and size are stored as fractions of the screen, so getObject and onScreenRect multiply
 * them by the screen size on each call. getObject reuses one label per instance and builds it
 * under a lock.
 */
using System;
using System.Collections.Generic;
using SQLite;

using MusicReader_Common.COMMON.UTILS;
using MusicReader5;
using Cocos2D;

namespace MusicReader5_DB
{
    [Table("annotation_text")]
    public class AnnText : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }
        public long piece_id { get; set; }
        public int page { get; set; }
        public int revision { get; set; }
        /// <summary>
        /// Only rows with current equal to 1 are read by getCurrentTexts and
        /// getCurrentRevisionNumber.
        /// </summary>
        public int current { get; set; }
        /// <summary>
        /// x and y are fractions of screen width and height, used as the label's position and as
        /// the centre of onScreenRect.
        /// </summary>
        public double x { get; set; }
        public double y { get; set; }
        /// <summary>
        /// Fraction of screen height used for the font size and, multiplied by text length, for the
        /// width estimate in onScreenRect.
        /// </summary>
        public double size { get; set; }
        public String font { get; set; }
        /// <summary>
        /// Holds the string form of a CCColor4B built in standardColorSize and read back with
        /// CCColor4B.Parse in getObject.
        /// </summary>
        public String color { get; set; }
        public String text { get; set; }

        /*
        Construct an annotation text object.
        */
        object createObjLock = new object();
        public AnnText(long piece_id, int page)
        {
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();

            this.piece_id = piece_id;
            this.page = page;
            this.current = 1;
            // Becomes 0 when the page has no current row, otherwise the revision of the first
            // current row the query returns.
            this.revision = getCurrentRevisionNumber(piece_id, page);
            this.text = "new text";
            this.standardColorSize();

            // Deletes the page's rows whose revision is above this one, so it must come after the
            // revision number is read and before this row is inserted.
            MusicReader5_DB.DatabaseAccess.database.CreateCommand("DELETE FROM `annotation_text` WHERE revision>'" + this.revision.ToString() + "' AND piece_id=? AND page=?", piece_id, page).ExecuteNonQuery();

            MusicReader5_DB.DatabaseAccess.database.Insert(this);
        }

        public AnnText()
        {
            // Used when sqlite-net builds objects from rows, so the generated id is replaced by
            // the stored column value.
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();
        }


        /// <summary>
        /// The label is cached per instance, so repeated getObject calls update one node instead of
        /// creating new ones.
        /// </summary>
        CCLabel ctf;
        /*
        Returns Cocos2D object for annotation
        */
        public CCLabel getObject(float screenWidth, float screenHeight)
        {
            lock(createObjLock)
            {
                try
                {
                    // The font size is capped at 65 and the excess is moved into Scale, so the
                    // drawn size stays the same. Example: screenHeight 2000, size 0.02, density 2
                    // gives 80, so the font becomes 65 and Scale 80/65, about 1.23. With
                    // screenHeight 1000, size 0.008 and density 2 the result is 16, which is used
                    // unscaled.
                    float size = (float)(screenHeight * this.size);
                    size = size * MRActivity.instance.Resources.DisplayMetrics.Density;

                    float scale = 1;

                    if (size > 65f)
                    {
                        scale = (float)size / 65f;
                        size = 65f;
                    }

                    if (ctf == null)
                    {
                        ctf = new CCLabel(this.text, this.font, size);
                        ctf.Scale = scale;
                    }
                    else
                    {
                        ctf.FontName = this.font;
                        ctf.FontSize = size;
                        ctf.Text = this.text;
                        ctf.Scale = scale;
                    }

                    // Throws if color cannot be parsed, which ends in the catch below.
                    ctf.Color = (CCColor3B)CCColor4B.Parse(color);
                    ctf.Position = new CCPoint((float)(screenWidth * this.x), (float)(screenHeight * this.y));
                }
                catch (Exception e)
                {
                    DebugPrinter.printToConsole("Annotations Objects - getObjects: " + e.Message + "-" + e.StackTrace);
                    // On any failure the caller gets null, although ctf may still hold the label
                    // from an earlier call.
                    return null;
                }
            }
            return ctf;
        }


        /*
        Returns curent annotation texts in order of id
        */
        public static List<AnnText> getCurrentTexts(long piece_id, int page)
        {
            // A negative page returns an empty list without querying.
            if (page < 0)
            {
                return new List<AnnText>();
            }
            return MusicReader5_DB.DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_text` WHERE current='1' AND piece_id='" + piece_id.ToString() + "' AND page='" + page.ToString() + "'").ExecuteQuery<AnnText>();
        }
        /// <summary>
        /// Returns the rows of one revision whether or not they are marked current.
        /// </summary>
        public static List<AnnText> getTexts(long piece_id, int page, int revision)
        {
            return MusicReader5_DB.DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_text` WHERE revision='" + revision.ToString() + "' AND piece_id='" + piece_id.ToString() + "' AND page='" + page.ToString() + "'").ExecuteQuery<AnnText>();
        }

        public static int getCurrentRevisionNumber(long piece_id, int page)
        {
            List<AnnText> text = MusicReader5_DB.DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_text` WHERE current='1' AND piece_id='" + piece_id.ToString() + "' AND page='" + page.ToString() + "'").ExecuteQuery<AnnText>();
            if (text.Count == 0)
            {
                return 0;
            }
            return text[0].revision;
        }

        /*
        Read the settings file and assembles standard color and thickness for annotations
        */
        private void standardColorSize()
        {
            // The annotation mode is appended to each settings key, so color and thickness are
            // kept separately for each mode.
            int effectiveMode = Settings.getInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
            String[] blueString = { "0", "0", "255", "255" };
            String[] standard = Settings.getStringArray(Settings.annotation_color_string_array + effectiveMode.ToString(), blueString);
            color = new CCColor4B((float)int.Parse(standard[0]), (float)int.Parse(standard[1]), (float)int.Parse(standard[2]), (float)int.Parse(standard[3])).ToString();
            size = Settings.getDouble(Settings.annotation_thickness_double + effectiveMode.ToString(), 0.008);
            font = "Arial";
        }


        public CCRect onScreenRect(float screenWidth, float screenHeight)
        {
            // The width is estimated as one size unit per character. Example: screenWidth 1000,
            // size 0.008 and the default "new text" (8 characters) give 64, and screenHeight 800
            // gives a height of 6 after truncation to int.
            float annw = (int)(screenWidth * size * this.text.Length);
            float annh = (int)(screenHeight * size);
            float ax = (float)(screenWidth * x);
            float ay = (float)(screenHeight * y);


            float realW = annw;
            float realH = annh;
            return new CCRect(ax - realW / 2, ay - realH / 2, realW, realH);
        }
    }
}

/*
 * Maps rows of the annotation_image table, each placing an image file on one page of a piece at a
 * revision. It also turns a row into a drawable texture and an on-screen rectangle. Lookups run
 * SQL against the shared database, some through the scheduler's blocking call. A static
 * preloadFile flag makes each row fetch its FileRecord while a query fills it in. Drawing goes
 * from getFileRecord to createTexture, whose result prepareTextureAsync caches and getTextureAsync
 * returns; onScreenRect places it using page-relative coordinates.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using SQLite;
using Cocos2D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using MusicReader5;
using MusicReader_Common;
using MusicReader_Common.COMMON.UTILS;
using Android.App;
using Android.Graphics;
using System.Threading.Tasks;

namespace MusicReader5_DB
{
    [Table("annotation_image")]
    public class AnnImage : AbstractDBObject
    {
        [PrimaryKey]
        [Column("id")]
        public long id { get; set; }

        public long piece_id { get; set; }

        /// <summary>
        /// Setting the id while preloadFile is on also loads and caches the FileRecord, so rows
        /// filled by getCurrentImages arrive with their file already looked up. With the flag off,
        /// the setter only stores the value.
        /// </summary>
        public long file_id
        {
            get
            {
                return _file_id;
            }
            set
            {
                _file_id = value;
                if (preloadFile)
                {
                    //load the file record too for speed when doing large multi-annotation retrieval
                    getFileRecord();
                }
            }
        }

        private long _file_id;

        public int page { get; set; }

        public int revision { get; set; }

        public int current { get; set; }

        /// <summary>
        /// x, y, w and h are fractions of the screen size, with x and y giving the centre of the
        /// image; see onScreenRect.
        /// </summary>
        public double x { get; set; }

        public double y { get; set; }

        public double w { get; set; }

        public double h { get; set; }

        public String color { get; set; }

        /// <summary>
        /// Static and unguarded: it is switched on only while a query runs and is read by every
        /// instance's file_id setter, so it affects all rows built in that time.
        /// </summary>
        private static Boolean preloadFile = false;

        /// <summary>
        /// Deletes the page's image rows above its current revision before inserting, which drops the
        /// redo history. file_id defaults to 1 until the caller sets it.
        /// </summary>
        public AnnImage(long piece_id, int page)
        {
            this.id = DatabaseAccess.generateUniqueID();
            this.piece_id = piece_id;
            this.page = page;
            // Takes the revision currently marked current for this page, or 0 if there is none, so
            // the new image joins that revision instead of starting one.
            this.revision = getCurrentRevisionNumber(piece_id, page);
            this.file_id = 1;
            this.current = 1;

            // The colour has to be set before the Insert below so the stored row carries the
            // user's current colour setting.
            standardColorSize();

            DatabaseAccess.database.CreateCommand("DELETE FROM `annotation_image` WHERE revision>'" + revision + "' AND piece_id=? AND page=?", piece_id, page).ExecuteNonQuery();
            DatabaseAccess.database.Insert(this);
        }

        /// <summary>
        /// Parameterless form needed for ExecuteQuery to build instances; it only assigns a fresh
        /// id, which the loaded row's id replaces, and writes nothing.
        /// </summary>
        public AnnImage()
        {
            this.id = DatabaseAccess.generateUniqueID();
        }

        public static List<AnnImage> getCurrentImages(long piece_id)
        {
            List<AnnImage> results = null;
            Action dbtask = () =>
            {
                preloadFile = true;
                String query = "SELECT * FROM `annotation_image` WHERE current='1' AND piece_id='" + piece_id + "'";
                SQLiteCommand cmd = DatabaseAccess.database.CreateCommand(query);
                results = cmd.ExecuteQuery<AnnImage>();
                preloadFile = false;
            };
            // Blocks until the scheduler has run the query, so results is filled by the time it is
            // returned.
            DatabaseActionScheduler.instance().performActionAndWait(dbtask);
            return results;
        }

        public static List<AnnImage> getCurrentImages(long piece_id, int page)
        {
            // A negative page returns an empty list without touching the database.
            if (page < 0)
            {
                return new List<AnnImage>();
            }
            List<AnnImage> results = null;
            Action dbtask = () =>
            {
                preloadFile = true;
                String query = "SELECT * FROM `annotation_image` WHERE current='1' AND piece_id='" + piece_id + "' AND page='" + page + "'";
                SQLiteCommand cmd = DatabaseAccess.database.CreateCommand(query);
                results = cmd.ExecuteQuery<AnnImage>();
                preloadFile = false;
            };
            DatabaseActionScheduler.instance().performActionAndWait(dbtask);
            return results;

        }

        public static List<AnnImage> getImages(long piece_id, int page, int revision)
        {
            // Runs on the calling thread rather than through the scheduler, but still switches
            // preloadFile so the returned rows carry their file records.
            preloadFile = true;
            List<AnnImage> l = DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_image`" +
                  " WHERE revision='" + revision + "' AND piece_id='" + piece_id + "' AND page='" + page + "'", new Object[0]).ExecuteQuery<AnnImage>();
            preloadFile = false;
            return l;
        }

        public static int getCurrentRevisionNumber(long piece_id, int page)
        {
            // Keeps the file-record lookup off, since only the revision number is read.
            preloadFile = false;
            List<AnnImage> ann = DatabaseAccess.database.CreateCommand("SELECT * FROM `annotation_image`" +
                            " WHERE current='1' AND piece_id='" + piece_id + "' AND page='" + page + "'",new Object[0])
                             .ExecuteQuery<AnnImage>();
            // With no current image on the page the revision is 0; otherwise the first returned
            // row's revision is used.
            if (ann.Count == 0)
            {
                return 0;
            }
            return ann[0].revision;
        }

        public async Task<Texture2D> getTextureAsync()
        {
            await prepareTextureAsync();
            // tx stays null when creation threw and no texture existed before, so callers must
            // handle a null result.
            if (this.tx == null)
            {
                return null;
            }
            return this.tx;
        }

        public async Task prepareTextureAsync()
        {
            // A disposed texture is rebuilt just like a missing one; an exception is logged and
            // leaves tx as it was.
            if (tx == null || tx.IsDisposed)
            {
                try
                {
                    tx = await createTexture();
                }
                catch (System.Exception e)
                {
                    DebugPrinter.printToConsole("Symbol Init Error:" + e.Message);
                }
            }
        }

        public CCRect onScreenRect(float screenWidth, float screenHeight)
        {
            float real_width = (float)(screenWidth * this.w);
            float real_height = (float)(screenHeight * this.h);
            float real_x = (float)(screenWidth * this.x);
            float real_y = (float)(screenHeight * this.y);
            float w = real_width;
            float h = real_height;
            // x and y are the centre, so half the size is subtracted: on a 1000 by 800 screen,
            // x=0.5, y=0.25, w=0.1, h=0.1 gives the rect (450, 160, 100, 80).
            return new CCRect(real_x - w / 2f, real_y - h / 2f, (float)w, (float)h);
        }

        private async Task<Texture2D> createTexture()
        {

            long st = DatabaseAccess.currentTimeMillis();
            FileRecord fr = getFileRecord();
            // With no file record, a 5 by 5 texture whose 4-byte pixels are all zero is returned
            // instead of failing, so the annotation still has something to draw.
            if (fr == null)
            {
                int wh = 5;
                Texture2D x = new Texture2D(CCDrawManager.GraphicsDevice, wh, wh);
                byte[] data = new byte[wh * wh * 4];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = 0;
                }
                x.SetData(data);
                return x;
            }
            String local = FileManagerUtils.convertToLocal(fr.path);
            long t2 = DatabaseAccess.currentTimeMillis();
            String full_path = FolderConfig.getRootDocumentFolder() + "/" + local;
            // A colour string longer than six characters with at least four comma-separated parts
            // is parsed and applied. Anything else falls back to black with the colouring flag
            // off.
            if (color.Length > 6 && color.Split(',').Length >= 4)
            {
                return COMMON.UTILS.GraphicsUtils.createColoredTexture2D(full_path, true, CCColor4B.Parse(color));
            }

            return COMMON.UTILS.GraphicsUtils.createColoredTexture2D(full_path, false, CCColor4B.Black);
        }

        private void standardColorSize()
        {
            // The mode selects which per-mode colour setting is read; the default {0,0,255,255}
            // applies when that setting is absent.
            int mode = Settings.getInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
            String[] colorText = new String[] { "0", "0",  "255",  "255" };
            String[] colorT = Settings.getStringArray(Settings.annotation_color_string_array + mode, colorText);
            color = new CCColor4B(int.Parse(colorT[0]), int.Parse(colorT[1]), int.Parse(colorT[2]), int.Parse(colorT[3])).ToString();
        }

        public FileRecord getFileRecord()
        {
            // A record is cached only when found, so a missing one is looked up again and logged
            // on every call.
            if (fileRecord == null)
            {
                fileRecord = FileRecord.getFile(file_id);
            }
            if (fileRecord == null)
            {
                DebugPrinter.printToConsole("Can't Find Symbol- file ID:" + file_id);
            }
            return fileRecord;
        }

       

        // This is only loaded as needed
        private FileRecord fileRecord;
        private Texture2D tx = null;
    }
}

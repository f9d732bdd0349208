/*
 * Represents a piece of music and the files attached to it. piece rows hold timestamps, and
 * piece_file rows link a piece to FileRecord rows under a type such as sheet music or recording.
 * Piece queries and creates these links, and PieceFile resolves its file_id back to a FileRecord.
 * Lookups by id catch the exception that Get throws for a missing row and return null.
 */
using System;
using System.Collections.Generic;
using SQLite;

using MusicReader_Common.COMMON.UTILS;
using MusicReader5;


namespace MusicReader5_DB
{
    [Table("piece")]
    public class Piece : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }

        public DateTime created { get; set; }
        public DateTime modified { get; set; }
        public DateTime opened { get; set; }


        /// <summary>
        /// Sets created and modified to the local current time without inserting. When sqlite-net
        /// builds a piece from a row, the stored values replace them.
        /// </summary>
        public Piece()
        {
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();
            this.created = DateTime.Now;
            this.modified = DateTime.Now;
        }

        /// <summary>
        /// Inserts at once. opened keeps its default value.
        /// </summary>
        public Piece(DateTime created, DateTime modified)
        {
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();
            this.created = created;
            this.modified = modified;

            MusicReader5_DB.DatabaseAccess.database.Insert(this);
        }


        public List<PieceFile> allFiles()
        {
            return MusicReader5_DB.DatabaseAccess.database.CreateCommand("SELECT * FROM `piece_file` WHERE piece_id='" + this.id.ToString() + "'").ExecuteQuery<PieceFile>();
        }


        public List<PieceFile> getFiles(String type)
        {
            // type must match exactly, and links come back in id order.
            return MusicReader5_DB.DatabaseAccess.database.CreateCommand("SELECT * FROM `piece_file` WHERE piece_id='" + this.id.ToString() + "' AND type=? ORDER BY id ASC", type).ExecuteQuery<PieceFile>();
        }

        /// <summary>
        /// Inserts a new link on every call without checking for an existing one, so the same file
        /// and type can be linked twice.
        /// </summary>
        public PieceFile addPieceFile(FileRecord record, String type)
        {
            PieceFile pf = new PieceFile();
            pf.piece_id = this.id;
            pf.file_id = record.id;
            pf.type = type;

            MusicReader5_DB.DatabaseAccess.database.Insert(pf);

            return pf;
        }


        public static Piece getPiece(long id)
        {
            try
            {
                // sqlite-net Get throws when no row has this id, and the catch turns that into
                // null.
                return MusicReader5_DB.DatabaseAccess.database.Get<Piece>(id);
            }
            catch (Exception)
            {
                MusicReader5.DebugPrinter.printToConsole("Piece NOT FOUND - PieceObject.getPiece()");
            }
            return null;
        }


    }


    [Table("piece_file")]
    public class PieceFile : AbstractDBObject
    {
        public static readonly String type_sheetmusic = "Sheet Music";
        public static readonly String type_recording = "Recording";
        public static readonly String type_myrecording = "MyRecording";

        [PrimaryKey, Column("id")]
        public long id { get; set; }

        public long piece_id { get; set; }
        public long file_id { get; set; }
        [MaxLength(15)]
        public String type { get; set; }


        public PieceFile()
        {
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();
        }

        public FileRecord getFile()
        {
            // A file_id of 0 means no file is linked, so null is returned without a query.
            if (this.file_id == 0)
            {
                return null;
            }
            try
            {
                return MusicReader5_DB.DatabaseAccess.database.Get<FileRecord>(this.file_id);
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("PieceFile.getFile-" + this.file_id.ToString() + ":" + e);
            }

            return null;
        }

    }
}

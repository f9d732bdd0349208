/*
 * Keeps rows of the file table, one per known file, with the path stored in the form returned by
 * FileManagerUtils.convertToRemote. The inserting constructor derives the file name and size from
 * that path. getFile(String) looks up the remote form first and then the local form, and a row
 * found the second way is rewritten to the remote path. The list queries filter on removed.
 * removeDuplicates merges rows that share a path and moves their piece_file links onto the
 * surviving row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using MusicReader_Common.COMMON.UTILS;
using AWS;

namespace MusicReader5_DB
{
    [Table("file")]
    public class FileRecord : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }
        [MaxLength(255)]
        public String path { get; set; }
        public DateTime lastupdate { get; set; }
        [MaxLength(100)]
        public String filename { get; set; }
        public String file_type { get; set; }
        public Int32 filesize { get; set; }
        [MaxLength(32)]
        public Int32 count { get; set; }
        [MaxLength(32)]
        public String hash_md5 { get; set; }
        /// <summary>
        /// Rows with removed above 0 are returned by getRemoved. getAllAvailableFiles takes removed
        /// below 1, while getActiveLogFiles requires exactly 0.
        /// </summary>
        public int removed { get; set; }


        /*
        Constructor that inserts a new record
        */
        public FileRecord(String path, String filetype)
        {
            this.id = DatabaseAccess.generateUniqueID();
            // The parameter is replaced with its remote form before anything else, so the stored
            // path, file name and size lookup all use that form.
            path = FileManagerUtils.convertToRemote(path);
            this.lastupdate = DateTime.Now.ToUniversalTime();
            this.path = path;

            // Both slash kinds are normalised to backslashes so the last segment is the name.
            // Example: "music/scores/a.pdf" gives "a.pdf".
            String[] breakpath = path.Replace("/", "\\").Split('\\');

            this.filename = breakpath[breakpath.Length - 1];
            this.count = 0;
            this.hash_md5 = "";
            this.file_type = filetype;
            this.filesize = (int)(AWS.S3FileSync.getLocalFileSize(path));


            DatabaseAccess.database.Insert(this);
        }

        /*
        Constructor for sqlite-net library to enumerate all records in database
        */
        public FileRecord() { this.id = DatabaseAccess.generateUniqueID(); }



        public static FileRecord getFile(long id)
        {
            // Returns null when no row has this id.
            List<FileRecord> files = DatabaseAccess.database.CreateCommand("SELECT * FROM `file` WHERE id='" + id.ToString() + "'").ExecuteQuery<FileRecord>();
            if (files.Count > 0)
            {
                return files[0];
            }
            return null;
        }

        public static FileRecord getFile(String path)
        {
            path = FileManagerUtils.convertToRemote(path);
            FileRecord result = getFile_Impl(path);
            if( result == null)
            {
                // Falls back to rows still stored under the local path and rewrites them to the
                // remote path, so the next lookup finds them directly.
                result = getFile_Impl(MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToLocal(path));
                if( result != null)
                {
                    result.path = path;
                    result.update();
                }
            }
            return result;
        }

        private static FileRecord getFile_Impl(String path)
        {
            string selection = @"SELECT * FROM file WHERE path=?;";
            FileRecord[] files = DatabaseAccess.database.Query<FileRecord>(selection, path).ToArray();
            if (files.Length != 0)
            {
                return files[0];
            }
            else
            {
                return null;
            }
        }

        public static FileRecord[] getRemoved()
        {
            String selection = @"SELECT * FROM file WHERE 0<removed;";
            return DatabaseAccess.database.Query<FileRecord>(selection).ToArray();
        }
        public static FileRecord[] getAllFiles()
        {
            // Sorting by path puts duplicates next to each other, which removeDuplicates depends
            // on.
            String selection = @"SELECT * FROM file ORDER BY path ASC, id ASC;";
            return DatabaseAccess.database.Query<FileRecord>(selection).ToArray();
        }

        public static FileRecord[] getAllAvailableFiles()
        {
            string selection = @"SELECT * FROM file WHERE removed<1 ORDER BY path ASC, id ASC;";
            return DatabaseAccess.database.Query<FileRecord>(selection).ToArray();
        }

        public static FileRecord[] getActiveLogFiles()
        {
            string selection = @"SELECT * FROM file WHERE file_type='log' AND removed=0 ORDER BY path ASC, id ASC;";
            return DatabaseAccess.database.Query<FileRecord>(selection).ToArray();
        }
        
        /*
        Removes all the duplicated file names and returns the number of duplicates removed
        */
        public static int removeDuplicates()
        {
            List<string> removedFNL = new List<string>();

            FileRecord[] fileL = getAllFiles();
            // Merges run along each group of equal paths, so the last row by id survives. Example:
            // three rows with ids 1, 2 and 3 and the same path. Row 1 is merged into 2, then 2
            // into 3, so piece_file links end up on 3 and the method returns 2.
            for (int i = 1; i < fileL.Length; i++)
            {
                if (fileL[i-1].path.Equals(fileL[i].path))
                {//remove one
                    long id1 = fileL[i - 1].id;
                    long id2 = fileL[i].id;

                    //update all piece_file records to second record, to avoid orphaned records
                    DatabaseAccess.sqlite.ExecNonQuery("UPDATE piece_file SET file_id=" + id2 + " WHERE file_id=" + id1);
                    // If the deleted row was not marked removed, the survivor is marked available,
                    // so the merged file stays available if either copy was.
                    if( 0 == fileL[i-1].removed)
                    {
                        fileL[i].removed = 0;
                        fileL[i].update();
                    }
                    fileL[i - 1].delete();
                    removedFNL.Add(fileL[i].path);
                }
            }
            // Counts deleted rows, not distinct paths.
            return removedFNL.Count;
        }

    }

}

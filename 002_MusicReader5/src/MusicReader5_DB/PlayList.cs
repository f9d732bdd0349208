/*
 * Keeps a playlist row and walks its ordered entries. getPieces loads the entries sorted by
 * location and removes duplicates, and the page-count, next and previous helpers scan that array
 * for the entry whose current flag is 1. setCurrent clears every playlist's flag before flagging
 * one.
 */
using System;

using MusicReader5;
using SQLite;

namespace MusicReader5_DB
{
    [Table("playlist")]
    public class PlayList : AbstractDBObject
    {
        [PrimaryKey]
        [Column("id")]
        public long id { get; set; }

        [MaxLength(255)]
        public String name { get; set; }

        public int current { get; set; }


        /// <summary>
        /// Saves the new playlist immediately under a freshly generated id.
        /// </summary>
        public PlayList(int piece_id, int page)
        {
            id = DatabaseAccess.generateUniqueID();
            current = 0; // not playing
            DatabaseAccess.database.Insert(this);
        }

        /// <summary>
        /// Nothing is inserted here, so update() and delete() only affect a row already stored
        /// under this id.
        /// </summary>
        public PlayList()
        {
            id = DatabaseAccess.generateUniqueID();
            current = 0; // not playing
        }

        public void update()
        {
            DatabaseAccess.database.Update(this);
        }

        public void delete()
        {
            DatabaseAccess.database.Delete(this);
        }


        public PlayList_Piece[] getPieces()
        {
            // duplicate entries (same location, piece and page range) are removed before the list is returned
            string sqlStr = "SELECT pp.* FROM playlist_piece pp, piece p WHERE pp.playlist_id=? AND p.id=pp.piece_id ORDER BY pp.location ASC, pp.id ASC";
            // Sorting by location places same-location entries side by side, and only neighbours
            // are compared.
            PlayList_Piece[] pieces = DatabaseAccess.database.Query<PlayList_Piece>(sqlStr, id).ToArray();
            for (int i = 1; i < pieces.Length; i++)
            {
                if ((pieces[i].location == pieces[i - 1].location) && (pieces[i].piece_id == pieces[i - 1].piece_id) &&
               (pieces[i].fromPage == pieces[i - 1].fromPage) && (pieces[i].toPage == pieces[i - 1].toPage))
                {
                    // Deletes the earlier of the pair and reruns the whole query, so each pass
                    // removes one duplicate.
                    pieces[i - 1].delete();
                    return getPieces();
                }
            }
            return pieces;
        }

        /// <summary>
        /// Each range counts both ends, so pages 2 to 5 add 4.
        /// </summary>
        public int getTotalPages()
        {
            int totalPageCount = 0;
            PlayList_Piece[] pieces = getPieces();
            foreach (PlayList_Piece p in pieces)
                totalPageCount += (p.toPage - p.fromPage + 1);
            return totalPageCount;
        }

        /// <summary>
        /// Gives the 1-based overall page where the current entry starts: with entries of 3 and 4
        /// pages before it, 7 pages precede it and 8 is returned; with no current entry, the result
        /// is the total plus one.
        /// </summary>
        public int getFirstPageNumberCurrentPiece()
        {
            int pageCount = 0;
            PlayList_Piece[] pieces = getPieces();
            foreach (PlayList_Piece p in pieces)
            {
                if (p.current == 1)
                    break;
                pageCount += (p.toPage - p.fromPage + 1);

            }
            return pageCount + 1;
        }

        /// <summary>
        /// Queries the table directly, so duplicates are not removed here, and the first flagged
        /// row wins.
        /// </summary>
        public PlayList_Piece getCurrentPiece()
        {
            string sqlStr = "SELECT * FROM playlist_piece WHERE playlist_id=? AND current=1;";
            var pieces = DatabaseAccess.database.Query<PlayList_Piece>(sqlStr, id);

            if (pieces.Count == 0) // assume there should be at least one array
                return null;

            return pieces[0];
        }


        /// <summary>
        /// Wraps to the first entry when the current one is last or when none is current.
        /// </summary>
        public PlayList_Piece getNextPiece()
        {
            var pieces = getPieces();
            if (pieces.Length == 0)
                return getCurrentPiece();

            bool indicateFoundCurrentPiece = false;
            foreach (var p in pieces)
                if (indicateFoundCurrentPiece)
                    return p;
                else
                    indicateFoundCurrentPiece = (p.current == 1);
            return pieces[0];
        }

        /// <summary>
        /// A current first entry wraps to the last entry, which is also returned when none is
        /// current.
        /// </summary>
        public PlayList_Piece getPreviousPiece()
        {
            var pieces = getPieces();
            if (pieces.Length == 0)
                return getCurrentPiece();

            PlayList_Piece prev = pieces[pieces.Length - 1]; // in case there is not found hope it is never used
            foreach (var p in pieces)
                if (p.current == 1)
                    return prev;
                else
                    prev = p;

            return pieces[pieces.Length - 1];
        }

        public static PlayList getCurrent()
        {
            string sqlStr = "SELECT * FROM playlist WHERE current=1;";
            var pieces = DatabaseAccess.database.Query<PlayList>(sqlStr);

            if (pieces.Count == 0) // assume there should be at least one array
                return null;

            return pieces[0];
        }

        /// <summary>
        /// Passing null leaves no playlist current.
        /// </summary>
        public static void setCurrent(PlayList pl)
        {
            // unset others
            DatabaseAccess.database.Query<PlayList>("UPDATE playlist SET current=0");
            if (pl != null)
            {
                pl.current = 1;
                pl.update();
            }
        }



    }
}

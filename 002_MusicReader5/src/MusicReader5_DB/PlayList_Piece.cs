/*
 * Maps one playlist entry: a page range of a piece, its position in the playlist and a current
 * flag, along with a lookup of the piece it refers to.
 */
using System;
using SQLite;

namespace MusicReader5_DB
{
    [Table("playlist_piece")]
    public class PlayList_Piece : AbstractDBObject
    {
        [PrimaryKey][Column("id")]public long id {get;set;}
        public long playlist_id { get; set; }
        public long piece_id { get; set; }

        public int fromPage { get; set; }
        public int toPage { get; set; }
        public int location { get; set; }// which position the piece has in the playlist, i.e. order
        public int current { get; set; }

        /// <summary>
        /// Covers the whole piece, pages 1 to numberOfPages, and inserts the row at once.
        /// </summary>
        public PlayList_Piece(int playlist_id, int piece_id, int location, int numberOfPages)
        {
            this.piece_id = piece_id;
            this.playlist_id = playlist_id;
            this.location = location;
            current = 0;

            fromPage = 1;
            toPage = numberOfPages;

            id = DatabaseAccess.generateUniqueID();
            DatabaseAccess.database.Insert(this);
        }


        /// <summary>
        /// Only assigns a new id; nothing is saved.
        /// </summary>
        public PlayList_Piece()
        {
            id = DatabaseAccess.generateUniqueID();
        }

        /// <summary>
        /// Returns null, after logging, when the piece cannot be loaded, such as when no row has
        /// this id.
        /// </summary>
        public Piece getPiece()
        {
            Piece p = null;
            try
            {
                p = DatabaseAccess.database.Get<Piece>(piece_id);
            }
            catch (Exception e)
            {
                MusicReader5.DebugPrinter.printToConsole("PlaylistObject: can't find Piece - " + e.Message);
            }
            return p;
        }
    }
}

/*
 * Tracks which sheet-music file is shown and maps page numbers across the pieces of the current
 * playlist. Three static MFile slots hold the current piece and its preloaded previous and next
 * pieces. loadCurrentFile fills or rotates these slots and disposes whatever drops out. A stored
 * setting holds either the id of a piece opened outside any playlist or insidePlaylistDummyId for
 * playlist mode, and initCurrent, getCurrentFile and setOutsidePlaylist read or write it. Every
 * change of current file also selects, and may autoplay, the piece's recording.
 */
using System;
using COMMON;
using COMMON.UI;
using Cocos2D;
using System.Collections.Generic;
using EmbeddedWebServer;
using MusicReader_Common.COMMON.UTILS;
using MusicReader_Common.MEDIA;
using MusicReader_Common_UWP.COMMON;
using MusicReader5_DB;
using System.Diagnostics;

namespace MusicReader5
{
	public class PlayListManager
	{
		/// <summary>
		/// Setting key for the id of a piece opened outside a playlist, or insidePlaylistDummyId
		/// when a playlist drives the current file.
		/// </summary>
		static string lastOutsidePlaylist = "Last Outside Playlist";
        public static string lastPageInsidePiece = "Last Page Number";
		/// <summary>
		/// Marker meaning no outside piece, that is, playlist mode.
		/// </summary>
		public static readonly long insidePlaylistDummyId = 55555555555L;

		/// <summary>
		/// Filled by initCurrent when the class is first used, restoring the last piece and page
		/// from settings.
		/// </summary>
		static MFile current = initCurrent();
		/// <summary>
		/// Preloaded playlist neighbours; either may be null until loadCurrentFile or
		/// getFileForPage builds it.
		/// </summary>
		static MFile previous = null;
		static MFile next = null;

		/// <summary>
		/// When remembering is off, the settings are reset first. An outside piece id gives a
		/// PDF_MFile for its first sheet-music file. If the piece, its sheet music or its file
		/// record is missing, it returns a PDF_MFile without a path at once, skipping the recording
		/// and page restore. Otherwise it falls back to the playlist through getCurrentFile, and
		/// last to an empty PDF_MFile.
		/// </summary>
		public static MFile initCurrent()
		{
			// If remembering the last place in the inner playlist is on the OFF state,
			// Reset the value of the choice between outer playlist and inner playlist to its default
			if (MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.piece_remember_int, 1) == 0)
			{
				MusicReader_Common.COMMON.UTILS.Settings.setLong(lastOutsidePlaylist, insidePlaylistDummyId);
			}

			// If remembering the last place in the playlist is off, make the playlist name the empty string
			if (MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.playlist_remember_int, 1) == 0)
			{
				PlayList.setCurrent(null);
			}

            // Get previous playlist
            long outsidePlaylistPieceId = MusicReader_Common.COMMON.UTILS.Settings.getLong(lastOutsidePlaylist, insidePlaylistDummyId);
            string playlistName = null;

			MFile current = null;
			if (outsidePlaylistPieceId != insidePlaylistDummyId)
			{
				Piece piece = null;
				try
				{
					piece = DatabaseAccess.database.Get<Piece>(outsidePlaylistPieceId);
				}
				catch (Exception e)
				{
					DebugPrinter.printToConsole("Playlist Manager:" + e.Message + e.StackTrace);
				}


				if (piece == null)
				{
					// Create temporarily and return a playist with one piece.
					return new PDF_MFile(null, outsidePlaylistPieceId);
				}
                List<PieceFile> files = piece.getFiles(PieceFile.type_sheetmusic);
                if (files.Count == 0)
                {
                    return new PDF_MFile(null, outsidePlaylistPieceId);
                }
                FileRecord fr = files[0].getFile();
				if (fr == null)
				{
					return new PDF_MFile(null, outsidePlaylistPieceId);
				}
				playlistName = fr.path;
				current = new PDF_MFile(playlistName, outsidePlaylistPieceId);
			}

			if (current == null)
			{
				current = getCurrentFile();
			}

			if (current == null)
			{
				// Create temporarily and return empty playlist;
				current = new PDF_MFile(playlistName, outsidePlaylistPieceId);
			}
			activateRecordingMetronome(current);

            if (MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.piece_remember_int, 1) == 1 ||
                MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.playlist_remember_int, 1) == 1)
            {
                // A stored page of -1 or 0 means none, so the display keeps its default page.
                int pageNumber = MusicReader_Common.COMMON.UTILS.Settings.getInt(lastPageInsidePiece, -1);
                if(pageNumber > 0)
                {
                    DisplayMode.setPageNumber(pageNumber);
                }
            }
            return current;
		}

		/// <summary>
		/// Only the first playlist with that name is used; with no match the current playlist stays
		/// as it is.
		/// </summary>
		public static void activateList(string location, string name)
		{
			string sql = "SELECT * FROM playlist WHERE name=?";
			List<PlayList> playlists = DatabaseAccess.database.Query<PlayList>(sql, new object[] { name });
			if (playlists.Count > 0)
			{
				PlayList.setCurrent(playlists[0]);
				PlayList playlistx = PlayList.getCurrent();
				if(playlistx == null)
				{
					return;
				}
				// Load the current file
				loadCurrentFile(playlistx.getCurrentPiece());
			}
		}

		/// <summary>
		/// In outside mode the cached file is returned as it is. In playlist mode it is reloaded
		/// when the playlist's current piece differs from the cached one.
		/// </summary>
		public static MFile getCurrentFile()
		{
			if (MusicReader_Common.COMMON.UTILS.Settings.getLong(lastOutsidePlaylist, insidePlaylistDummyId) != insidePlaylistDummyId)
			{
				return current; // list with one element;
			}
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return current;
			}
			PlayList_Piece plp = playlist.getCurrentPiece();

			if (plp != null)
			{
				if (current == null || plp.piece_id != current.piece_id)
				{
					// The current file is different that what is described by the playlist. Load it.
					loadCurrentFile(plp);
				}
			}
			return current;
		}


		/// <summary>
		/// Holds the database lock so the playlist cannot change while the page is resolved.
		/// Without a playlist, pages wrap within the file: with 10 pages, page 0 gives 10, -1 gives
		/// 9 and 11 gives 1. With a playlist, a page before the current piece's fromPage moves to
		/// the previous piece, counted back from its toPage. A page past toPage moves to the next
		/// piece, counted from its fromPage.
		/// </summary>
		public static MFile_PageNumber getFileForPage(int page)
		{
			MFile_PageNumber result = new MFile_PageNumber();

			// Prevent the database from changing
			lock (DatabaseActionScheduler.sqlLock())
			{
				result.file = getCurrentFile();
				result.pageNumber = page;
				PlayList playlist = PlayList.getCurrent();
				if (playlist == null)
				{
					result.pageNumber = page;
					int pages = result.file.getNumberOfPages();
					if (page < 1)
					{
						result.pageNumber = Math.Max(1, pages - (1 - page - 1));
					}
					else if (page > pages)
					{
						result.pageNumber = Math.Min(page - pages, result.file.getNumberOfPages());
					}
						
					return result;
				}
				else
				{
					PlayList_Piece plp = playlist.getCurrentPiece();
					// If the playlist's current piece is not the loaded file, the page comes back
					// unchanged with no playlist_piece.
					if (plp == null || plp.piece_id != current.piece_id)
					{
						return result;
					}
					else
					{

						if (plp != null)
						{
							// Previous page for our current piece

							if (page < plp.fromPage)
							{
								// load the previous file
								PlayList_Piece previousPlp = playlist.getPreviousPiece();
								// A matching cached file is reused; otherwise the old one is
								// disposed and the new one stays cached for later calls.
								if (previous != null && previous.piece_id == previousPlp.piece_id)
								{
									result.file = previous;
								}
								else
								{
									if (previous != null)
									{
										previous.Dispose();
										previous = null;
									}
									previous = getMFileOf(previousPlp);
									result.file = previous;
								}

								// Example: current fromPage 5 and page 4 give the previous piece's
								// toPage; page 3 gives one before it, never below its fromPage.
								result.pageNumber = Math.Max(previousPlp.fromPage, previousPlp.toPage - (plp.fromPage - page - 1));
							}
							else if (plp.toPage < page)
							{
								PlayList_Piece nextPlp = playlist.getNextPiece();
								if (next != null && next.piece_id == nextPlp.piece_id)
								{
									result.file = next;
								}
								else
								{
									if (next != null)
									{
										next.Dispose();
										next = null;
									}

									next = getMFileOf(nextPlp);
									result.file = next;
								}
								// Example: current toPage 8 and page 9 give the next piece's
								// fromPage; page 10 gives the page after, never past its toPage.
								result.pageNumber = Math.Min(nextPlp.fromPage + (page - plp.toPage - 1), nextPlp.toPage);
							}
							result.playlist_piece = plp;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The stored id makes getCurrentFile return this file until a playlist piece is loaded.
		/// </summary>
		public static void setOutsidePlaylist(MFile file)
		{
			current = file;
			MusicReader_Common.COMMON.UTILS.Settings.setLong(lastOutsidePlaylist, file.piece_id);
			activateRecordingMetronome(current);
		}

		/// <summary>
		/// Makes piece the only entry flagged current and brings its file into the current slot.
		/// Stepping to the cached previous or next piece rotates the three slots and disposes only
		/// the slot that falls out; the emptied neighbour is rebuilt later by getFileForPage. Any
		/// other piece rebuilds all three slots under the database lock. Without a piece record,
		/// sheet music or file record it returns early and keeps the old files.
		/// </summary>
		private static void loadCurrentFile(PlayList_Piece piece)
		{
			//Cancel all preparing pages, we have a new current piece.
			DisplayMode.cancelPreviousPreparePages();

			var pieceRecord = piece.getPiece();
			if (pieceRecord == null)
			{
				return;
			}
			PlayList playlist = PlayList.getCurrent();
			PlayList_Piece[] plps = playlist.getPieces();
			for (var plpi = 0; plpi < plps.Length; plpi++)
			{
				PlayList_Piece plp = plps[plpi];
				if(plp.current == 1)
				{
					plp.current = 0;
					plp.update();
				}
			}
			piece.current = 1;
			piece.update();
			if (current != null && previous != null && previous.piece_id == piece.piece_id)
			{
				if(next != null)
					next.Dispose();
				next = current;
				current = previous;
				previous = null;
			}
			else if (current != null && next != null && next.piece_id == piece.piece_id)
			{
				if(previous != null)
					previous.Dispose();
				previous = current;
				current = next;
				next = null;
			}
			else
			{
				List<PieceFile> pieceFiles = pieceRecord.getFiles(PieceFile.type_sheetmusic);
				if (pieceFiles.Count == 0)
				{
					return;
				}
				FileRecord fileRecord = pieceFiles[0].getFile();
				if (fileRecord == null)
				{
					return;
				}
                lock (DatabaseActionScheduler.sqlLock() )
				{
					if (current != null)
					{
						current.Dispose();
						current = null;
					}

					current = new PDF_MFile(fileRecord.path, piece.piece_id);

					if (previous != null)
					{
						previous.Dispose();
						previous = null;
					}
					previous = getMFileOf(playlist.getPreviousPiece());
					if (next != null)
					{
						next.Dispose();
						next = null;
					}
					next = getMFileOf(playlist.getNextPiece());

				}
			}
			// Loading a playlist piece returns to playlist mode, unless the file has the dummy
			// piece id, which is then stored as the outside piece.
			MusicReader_Common.COMMON.UTILS.Settings.setLong(lastOutsidePlaylist, insidePlaylistDummyId);

			if (current.piece_id == MFile.dummy_piece_id)
			{
				MusicReader_Common.COMMON.UTILS.Settings.setLong(lastOutsidePlaylist, current.piece_id);
			}
			activateRecordingMetronome(current);
		}




		/// <summary>
		/// Uses the first sheet-music file of the entry. Returns null when the piece, its sheet
		/// music or its file record is missing.
		/// </summary>
		private static MFile getMFileOf(PlayList_Piece plp)
		{
			var plRecord = plp.getPiece();
			if (plRecord == null)
			{
				return null;
			}
			List<PieceFile> pieceFiles = plRecord.getFiles(PieceFile.type_sheetmusic);
			if (pieceFiles.Count == 0)
			{
				return null;
			}
			FileRecord fileRecord = pieceFiles[0].getFile();
			if (fileRecord == null)
			{
				return null;
			}
			return new PDF_MFile(fileRecord.path, plp.piece_id);
		}

		/// <summary>
		/// Pages of the loaded file that belong to the current piece: the entry's fromPage and
		/// toPage, or the whole file when no playlist is active or its current piece is not the
		/// loaded one.
		/// </summary>
		public static int[] getPageRangeCurrent()
		{
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return new int[] { 1, current.getNumberOfPages() };
			}
			PlayList_Piece plp = playlist.getCurrentPiece();
			if (plp == null || plp.piece_id != current.piece_id)
			{
				return new int[] { 1, current.getNumberOfPages() };
			}
			return new int[] { playlist.getCurrentPiece().fromPage, playlist.getCurrentPiece().toPage };
		}

		/// <summary>
		/// Returns the start of the range by the same rule as getPageRangeCurrent;
		/// getEndPageCurrent returns its end.
		/// </summary>
		public static int getStartPageCurrent()
		{
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return 1;
			}
			PlayList_Piece plp = playlist.getCurrentPiece();
			if (plp == null || plp.piece_id != current.piece_id)
			{
				return 1;
			}
			return playlist.getCurrentPiece().fromPage;
		}

		public static int getEndPageCurrent()
		{
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return current.getNumberOfPages();
			}
			PlayList_Piece plp = playlist.getCurrentPiece();
			if (plp == null || plp.piece_id != current.piece_id)
			{
				return current.getNumberOfPages();
			}
			return playlist.getCurrentPiece().toPage;
		}


		/// <summary>
		/// Moves the current flag to the next entry, wrapping from last to first, so with three
		/// entries index 2 goes to 0. If no entry is flagged, the first one is flagged and
		/// getCurrentFile resolves the file.
		/// </summary>
		public static MFile nextPiece()
		{
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return getCurrentFile();
			}

			PlayList_Piece[] pieces = playlist.getPieces();

			if (pieces.Length == 0)
			{
				return getCurrentFile();
			}
			for (int i = 0; i < pieces.Length; i++)
			{
				if (pieces[i].current == 1)
				{
					pieces[i].current = 0;
					int newCurrent = i + 1;
					if (newCurrent >= pieces.Length)
					{
						newCurrent = 0;
					}
					pieces[newCurrent].current = 1;
					pieces[i].update();
					pieces[newCurrent].update();
					loadCurrentFile(pieces[newCurrent]);
					return getCurrentFile();
				}
			}

			//Failsafe
			pieces[0].current = 1;
			pieces[0].update();

			return getCurrentFile();
		}

		/// <summary>
		/// Mirrors nextPiece: index 0 wraps to the last entry, and with no flagged entry the last
		/// one is flagged.
		/// </summary>
		public static MFile previousPiece()
		{
			PlayList playlist = PlayList.getCurrent();
			if (playlist == null)
			{
				return getCurrentFile();
			}

			PlayList_Piece[] pieces = playlist.getPieces();

			if (pieces.Length == 0)
			{
				return getCurrentFile();
			}

			for (int i = 0; i < pieces.Length; i++)
			{
				if (pieces[i].current == 1)
				{
					pieces[i].current = 0;
					int newCurrent = i - 1;
					if (newCurrent < 0)
					{
						newCurrent = pieces.Length - 1;
					}

					pieces[newCurrent].current = 1;
					pieces[i].update();
					pieces[newCurrent].update();
					loadCurrentFile(pieces[newCurrent]);
					return getCurrentFile();
				}
			}

			//Failsafe
			int current = pieces.Length - 1;
			pieces[current].current = 1;
			pieces[current].update();

			return getCurrentFile();

		}

		/// <summary>
		/// Restarts a running metronome. If the MUSICPLAYER module is installed, it then selects
		/// the piece's first recording whose file exists and is not removed, deleting recording
		/// records met before it. With autoplay on, playback is toggled on the main thread and the
		/// menu is refreshed afterwards; failures are logged.
		/// </summary>
		private static void activateRecordingMetronome(MFile current )
		{
			// If the metronome is playing, the recording is already playing. Just start the metronome with the new timings.
			if (Metronome.hasInstance() && Metronome.instance().isRunning())
			{
				Metronome.instance().stop();
				Metronome.instance().start();
			}

			if (!MenuConfig.isModuleInstalled("MUSICPLAYER") )
			{
				return;
			}
			Piece piece = Piece.getPiece(current.piece_id);
			if (piece == null)
			{
				return;
			}
			List<PieceFile> files = piece.getFiles(PieceFile.type_recording);

			if (files.Capacity > 0)
			{
				// Get the first file that is not removed
				FileRecord fr = null;
				foreach (PieceFile pf in files)
				{
					fr = pf.getFile();
					if (fr != null && fr.removed == 0)
					{
						break;
					}
					else
					{
						// Just delete this record
						pf.delete();
					}
				}

				if (fr == null || fr.removed > 0)
				{
					return;
				}
				try
				{
					// The player and the menu are touched only when this recording is not already
					// the selected song.
					if (MusicPlayer.getInstance().getSong() != fr.id)
					{
						DebugPrinter.printToConsole("Auto Activate Recording:" + fr.id);
						MusicPlayer.getInstance().setSong(fr.id);
						if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu))
						{
							BrowserWindow.Instance().doJavascript("refreshMenu()");
						}
					}
					if (Settings.getInt(Settings.musicplay_autoplay_int, 0) == 1)
					{
						DebugPrinter.printToConsole("Auto Play Recording");
						MainThreadScheduler.schedule(() => {
							MusicPlayer.getInstance().playPause();
							MainThreadScheduler.schedule(() =>
							{
								BrowserWindow.Instance().doJavascript("refreshMenu()");
							});

						});
						
					}
				}
				catch (Exception e)
				{
                    // Hier kunnen verschillende oorzaken aan ten grondslag liggen. Valt momenteel af te vangen met een exception.
                    DebugPrinter.printToConsole("ActivateRecording Exception:" + e.Message);
				}
			}
		}




		public static void resetCache()
		{
			if (current != null)
			{
				current.resetCache();
			}
			if (previous != null)
			{
				previous.resetCache();
			}
			if (next != null)
			{
				next.resetCache();
			}
		}

		/// <summary>
		/// Null slots and null loaded paths count as not loaded.
		/// </summary>
		public static bool IsPathLoaded(string file_path)
		{
			return MFileContainsFilePath(current, file_path) || MFileContainsFilePath(next, file_path)
				|| MFileContainsFilePath(previous, file_path);
		}

        private static bool MFileContainsFilePath(MFile file, string file_path)
        {
            return file != null && file.getLoadedFilePath() != null && file.getLoadedFilePath().Equals(file_path);
        }
    }

   

   
    /// <summary>
    /// Result of getFileForPage: the file to show, the page within it, and the playlist entry when
    /// the page was resolved against a playlist.
    /// </summary>
    public class MFile_PageNumber
    {
        public MFile file;
        public PlayList_Piece playlist_piece;
        public int pageNumber = 1;
    }
}

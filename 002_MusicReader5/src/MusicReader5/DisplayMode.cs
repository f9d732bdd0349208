/*
 * Chooses how sheet-music pages are shown and moves between them. currentMode picks a concrete
 * mode singleton from the screen orientation and stored settings, and that mode draws through
 * update. All modes share static state: the current page number, a pending piece to load and a
 * pending page jump. checkForNewPieceLoad and checkForNewPage use these once and reset them to -1.
 * Page moves go through toPage, which clamps the page with checkPageNumber, possibly rolling into
 * the next or previous playlist piece, then redraws and notifies the browser window. Background
 * page preparation runs one task at a time: a request made while one runs is parked in next_task
 * and started when the running one ends or is cancelled.
 */
using System;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON;
using MusicReader_Common.COMMON.UTILS;
using COMMON.UI;
using COMMON.VIEW.DisplayMode.Controllers;
using System.Threading;
using System.Threading.Tasks;

namespace MusicReader5
{
	public abstract class DisplayMode
	{

		//----------------------------------------------
		//Basic Commands (always use for changing mode)-
		//----------------------------------------------
		public abstract Task update();

		/// <summary>
		/// Number of pages one forward or backward step moves; nextPage, previousPage and the page
		/// alignment in checkPageNumber all use it.
		/// </summary>
		public abstract int getPageCountStep();

		/// <summary>
		/// True while only the second half of a page is shown; among the modes here, only
		/// HalfPageDisplayMode can report true.
		/// </summary>
		public abstract bool isTurnedHalf();

		public static DisplayMode currentMode()
		{
			// Before initialization the loading mode is returned, and the invert flag and
			// lastDisplayMode are left untouched.
			if (!MusicReaderGame.instance.isInitialized())
			{
				return LoadingDisplayMode.instance;
			}
			
			// The invert flag is re-read on each call, so invertColor reports the value from the
			// last currentMode call; only a stored 1 turns it on.
			invertColor_ = MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.display_invert_colors_int, 0) == 1;

			DisplayMode n = currentMode_();

			// On a switch the new mode's views are emptied (blocking) before it lays them out.
			if (lastDisplayMode != null && ! lastDisplayMode.Equals(n))
			{
				n.clean().Wait();
			}
			// Also set on the first call, so the first mode chosen is never cleaned.
			lastDisplayMode = n;

			return n;
		}


	    public static bool invertColor()
        {
            return invertColor_;
		}

		/// <summary>
		/// A piece-specific key (base key plus piece id) overrides the orientation's global
		/// setting, which defaults to one page in portrait and half page in landscape. Example:
		/// landscape, global displaymode_half, but piece 42 stored displaymode_two, gives
		/// TwoPageDisplayMode.
		/// </summary>
		public static DisplayMode currentMode_()
		{
			if(MainInterfaceScene.sharedInstance == null)
			{
				return null;
			}
			
			//compute size of screen
			CCSize screenSize = MainInterfaceScene.sharedInstance.ContentSize;
			long newID = PlayListManager.getCurrentFile().piece_id;
			
			// Portrait offers only one-page and scroll modes; a stored half or two value falls
			// through to the one-page fallback at the end.
			if (screenSize.Width < screenSize.Height) //test if portrait
			{
				int currentView = Settings.getInt(Settings.displaymode_portrait_int, Settings.displaymode_one);
				//individual setting for each file
				currentView = Settings.getInt(Settings.displaymode_portrait_int + newID.ToString(), currentView);
				if(currentView == Settings.displaymode_one)
				{
					return OnePageDisplayMode.instance;
				}
				else if (currentView == Settings.displaymode_halffullscroll
					|| currentView == Settings.displaymode_onefullscroll)
				{
					return ScrollDisplayMode.instance;
				}
			}
			else
			{
				int currentView = Settings.getInt(Settings.displaymode_landscape_int, Settings.displaymode_half);
				//individual setting for each file
				currentView = Settings.getInt(Settings.displaymode_landscape_int + newID.ToString(), currentView);
				
				if(currentView == Settings.displaymode_half)
				{
					return HalfPageDisplayMode.instance;
				}
				else if(currentView == Settings.displaymode_one)
				{
					return OnePageDisplayMode.instance;
				}
				else if(currentView == Settings.displaymode_two)
				{
					return TwoPageDisplayMode.instance;
				}
				else if (currentView == Settings.displaymode_halffullscroll
					|| currentView == Settings.displaymode_onefullscroll)
				{
					return ScrollDisplayMode.instance;
				}
			}
			
			return OnePageDisplayMode.instance;  //if anything goes wrong
		}

		/// <summary>
		/// Uses loadPieceID once: it is reset to -1 before the database lookup, so a piece whose
		/// file comes back null is not retried.
		/// </summary>
		public static void checkForNewPieceLoad()
		{
			if(loadPieceID < 0)
			{
				return;
			}

			// With hide-on-opening set, the browser closes into the hidden state while the page
			// jump runs; afterwards its close mode is set back to menu and it is hidden.
			if (Settings.getInt (Settings.hide_menu_on_opening_int, 0) == 1)
			{
				BrowserWindow.Instance ().setCloseDisplayMode (AbstractBrowserWindow.display_hidden);
			}
			
			long newID = loadPieceID;
			loadPieceID = -1;

			FileRecord f =  MusicReader5_DB.DatabaseAccess.database.Get<Piece>(newID).getFiles(PieceFile.type_sheetmusic)[0].getFile();
			
			if(f == null)
			{
				return;
			}
			
			PlayListManager.setOutsidePlaylist(new PDF_MFile(f.path, newID));
			
			// A switchPageNumber set together with loadPieceID opens the new piece at that page;
			// otherwise the piece opens at page 1.
			if(switchPageNumber < 0)
			{
				currentMode().toPage(1);
			}
			else 
			{
				currentMode().toPage(switchPageNumber);
				switchPageNumber = -1;
			}

			if (Settings.getInt (Settings.hide_menu_on_opening_int, 0) == 1)
			{
				BrowserWindow.Instance ().setCloseDisplayMode (AbstractBrowserWindow.display_menu);
				BrowserWindow.Instance ().changeDisplayMode (AbstractBrowserWindow.display_hidden, null);
				BrowserWindow.Instance().refreshOnNextShow = true;
			}

		}

		/// <summary>
		/// Handles a page jump without a piece change; it does nothing while switchPageNumber is
		/// negative.
		/// </summary>
		public static void checkForNewPage()
		{
			if(switchPageNumber < 0)
			{
				return;
			}
			currentMode ().toPage (switchPageNumber);
			switchPageNumber = -1;
		}

		/// <summary>
		/// Static and shared by all modes, so switching modes keeps the position.
		/// </summary>
		protected static int pageNumber = 1;
		public static long loadPieceID = -1; 
		public static int switchPageNumber = -1;

		
		//------------------------------------------
		//Transition Stuff (dont use without Caution)
		//------------------------------------------
		
		public virtual void toPage(int page)
		{
			pageNumber = checkPageNumber(page);
			currentMode().update();
			notifyChange();
		}

		/// <summary>
		/// Runs the browser script and the automatic page-turn notification through the main-thread
		/// scheduler.
		/// </summary>
		protected void notifyChange()
		{
			MainThreadScheduler.schedule (delegate{
					BrowserWindow.Instance().doJavascript("triggerPagePieceChange()");
					AutomaticPageTurn.instance().pageChange();
				});
		}
		
		/// <summary>
		/// Unlike nextPage, this resolves the mode again for each value, so it uses the page and
		/// step of whichever mode is current.
		/// </summary>
		public virtual void nextFullPage()
		{
			currentMode().toPage(currentMode().getPageNumber() + currentMode().getPageCountStep());
		}
		
		public virtual void nextPage()
		{
			toPage(pageNumber + getPageCountStep());
		}

		public virtual void previousPage()
		{
			toPage(pageNumber - getPageCountStep());
		}
		
		public static void setPageNumber(int number)
		{
			pageNumber = number;
		}
		
		public virtual int getPageNumber()
		{
			return pageNumber;
		}
		
		public int getEndPage()
		{
			return PlayListManager.getEndPageCurrent();
		}
		
		public int getStartPage()
		{
			return PlayListManager.getStartPageCurrent();
		}
		
		protected static CancellationTokenSource lastCancellationToken = new CancellationTokenSource();
		protected static bool preparePageStillRunning = false;
		protected static Task next_task = null;

	    /// <summary>
	    /// Empties the three page views one after another, by setting page -1, and clears the fill
	    /// rectangle, so a newly chosen mode starts from blank views.
	    /// </summary>
	    public async Task clean()
	    {
	        MusicPageView mpv0 = MainInterfaceScene.sharedInstance.views[0];
	        MusicPageView mpv1 = MainInterfaceScene.sharedInstance.views[1];
	        MusicPageView mpv2 = MainInterfaceScene.sharedInstance.views[2];

	        await mpv0.setData(-1, PlayListManager.getCurrentFile(), true);
	        await mpv1.setData(-1, PlayListManager.getCurrentFile(), true);
	        await mpv2.setData(-1, PlayListManager.getCurrentFile(), true);

	        MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
	    }

	    private static DisplayMode lastDisplayMode = null;

		/// <summary>
		/// Loops until the page lies inside the current piece's start and end range, moving to the
		/// next or previous piece for each overflow. Example with step 2: end page 10 and a request
		/// for 12 give overload 2. After nextPiece, with start page 1, page = 1+2-1 = 2, then
		/// aligned down by (2-1)%2 = 1 to page 1. The result is stored as the last page inside the
		/// piece.
		/// </summary>
		public int checkPageNumber(int page)
		{
			bool redo = true;
			while (redo) //if something went wrong... check again....
			{
				redo = false;
				
				if(page > getEndPage())
				{
					int overload = page-getEndPage();
					PlayListManager.nextPiece();
					page = getStartPage() + overload-1;
					redo = true;
					if(getPageCountStep() > 1)
					{
						page -=  (page-1) % getPageCountStep();
					}

					// Entering a piece forward starts at the top half; entering backward, below,
					// starts at the bottom half.
					if(currentMode() is HalfPageDisplayMode)
					{
						((HalfPageDisplayMode)currentMode()).secondHalf = false;
					}
				}
				
				// Going back, the overflow is counted from the previous piece's end. The page is
				// pushed up to a step-aligned value, moved back one step if that passes the end,
				// and clamped at 1. Example with step 2: start 1, request 0, previous end 9 give
				// overload 1 and page 9; (9-1)%2 = 0, so page stays 9.
				if(page < getStartPage())
				{
					int overload = getStartPage() - page; 
					PlayListManager.previousPiece();
					page = getEndPage() - overload + 1;
					redo = true;
					int i = currentMode().getPageCountStep();
					
					page +=  (page-1) % i;
					if(page > getEndPage())
					{
						page -= i;
					}
					
					if(page < 1)
					{
						page = 1;
					}

					if(currentMode() is HalfPageDisplayMode)
					{
						((HalfPageDisplayMode)currentMode()).secondHalf = true;
					}
				}
				
				
			}
			
			
			Settings.setInt(PlayListManager.lastPageInsidePiece, page);
			
			return page;
		}
		
		/// <summary>
		/// Drops the current file's cache and the playlist cache, then forces a garbage collection.
		/// </summary>
		public void resetCache()
		{
			PlayListManager.getCurrentFile().resetCache();
			PlayListManager.resetCache();
			
			GC.Collect();
		}
		
		
		/// <summary>
		/// Cancels the run tied to the previous token and returns a fresh token; a caller must take
		/// the token before starting its task.
		/// </summary>
		public static CancellationToken cancelPreviousPreparePages()
		{
			lastCancellationToken.Cancel();
			lastCancellationToken = new CancellationTokenSource();
			return lastCancellationToken.Token;
		}

		/// <summary>
		/// Also acts as a short throttle (5 ms) between steps. On cancel it starts the queued task,
		/// so a chain of tasks never stalls.
		/// </summary>
		public static bool isCancelled(CancellationToken cancelled)
		{
			Task.Delay(5).Wait();
			if(cancelled.IsCancellationRequested)
			{
				DebugPrinter.printToConsole("Cancelled Prepare");
				if(next_task != null)
				{
					Task t = next_task;
					next_task = null;
					t.Start();
				}

				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Skipped while the browser window is on top. The task has the current file prepare its
		/// own pages, passing `cancel` as a callback. That callback looks at up to getPageCountStep
		/// pages on each side of the shown range. Neighbours are prepared only when the range
		/// touches the piece's end or start; otherwise neighbours from other pieces have their
		/// cache reset.
		/// </summary>
		protected void startPreparePages(CCSize view_size, int page1, int page2, CancellationToken cancelled)
		{
			if(BrowserWindow.Instance().isVisibleOnTop())
				return;
			
			Task t = new Task(delegate
			                  {
				if(isCancelled(cancelled))
				{
					preparePageStillRunning = false;
					return;
				}
				// Set only after the first cancellation check, so a run cancelled at start leaves
				// the flag false.
				preparePageStillRunning = true;

				MFile currentFile = PlayListManager.getCurrentFile();
				Action cancel = delegate {
					if(isCancelled(cancelled))
					{
						return;
					}
					// tp and bp are the higher and lower shown page, so forward neighbours are
					// tp+i and backward neighbours are bp-i.
					int tp = Math.Max(page1, page2);
					int bp = Math.Min(page1, page2);
					
					getPageCountStep();
					
					for(int i=1; i <= getPageCountStep(); i++)
					{
						MFile_PageNumber fp = PlayListManager.getFileForPage(tp+i);
						
						if(isCancelled(cancelled))
						{
							return;
						}
						if(PlayListManager.getEndPageCurrent() == tp)
						{
							fp.file.preparePage(fp.pageNumber, (int)view_size.Width,(int)view_size.Height, true, true);
						}
						else 
						{
							if(currentFile.piece_id != fp.file.piece_id)
							{
								fp.file.resetCache();
							}
						}
						if(isCancelled(cancelled))
						{
							return;
						}
						MFile_PageNumber tfp = PlayListManager.getFileForPage(bp-i);
						if(isCancelled(cancelled))
						{
							return;
						}
						if(PlayListManager.getStartPageCurrent() == bp)
						{
							tfp.file.preparePage(tfp.pageNumber, (int)view_size.Width,(int)view_size.Height, true, true);
						}
						else
						{
							// A backward neighbour's cache is dropped only when its piece is
							// neither the current one nor the forward neighbour's, so a piece
							// still used forward keeps its cache.
							if(currentFile.piece_id != tfp.file.piece_id && tfp.file.piece_id != fp.file.piece_id)
							{
								tfp.file.resetCache();
							}
						}
						
						if(isCancelled(cancelled))
						{
							return;
						}
						GC.Collect();
					}	
				};
				
				if(!isCancelled(cancelled))
				{
					try
					{
						currentFile.preparePages(getPageNumber(), getPageCountStep(), (int)view_size.Width,(int)view_size.Height, cancelled, cancel);
					}
					catch(Exception e)
					{
						DebugPrinter.printToConsole("Prepare Page Problem:" + e.Message + "-" + e.StackTrace);
					}
				}
				
				// Hands over to the queued request instead of clearing the flag, so
				// preparePageStillRunning stays true across chained runs.
				if(next_task != null)
				{
					Task t = next_task;
					next_task = null;
					t.Start();
				}
				else
				{
					preparePageStillRunning = false;
				}
				
				
			});
			
			// A new request replaces any earlier queued one in next_task, so at most one task
			// waits.
			if(preparePageStillRunning)
			{
				next_task = t;
			}
			else 
			{
				t.Start();
			}
			
			
		}


        /// <summary>
        /// Matches by virtual page and piece id across all views, hidden ones included.
        /// </summary>
        public bool isDisplayed(long piece_id, int page)
        {
            foreach (MusicPageView mpv in MainInterfaceScene.sharedInstance.views)
            {
                if (mpv.getVirtualPage() == page && mpv.getDisplayedFile().piece_id == piece_id)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool invertColor_ = false;

		/// <summary>
		/// Same lookup pattern as the mode choice: the per-piece key (base key + mode + piece id)
		/// overrides the per-mode key, which defaults to 0.
		/// </summary>
		public static int getDisplayState(long piece_id, int displayMode)
		{
			int n = Settings.getInt(Settings.displaymode_state_int + displayMode.ToString(), 0);

			n = Settings.getInt(Settings.displaymode_state_int + displayMode.ToString() + piece_id.ToString(), n);

			return n;
		}
	}
}

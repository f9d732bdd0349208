/*
 * Shows one page at a time. A page too tall for the content area is split into a top and a bottom
 * half at a stored split height, value_double1 of its PageTurn, a fraction of the page. secondHalf
 * tracks which half is shown: nextPage first moves to the bottom half, then to the next page, and
 * previousPage does the reverse. update scales the page so the larger part fits, positions it to
 * show the top or the bottom, and masks the part beyond the split with fillArea. It then swaps
 * views 0 and 1 and starts a background task that prepares the neighbouring pages and releases the
 * rest.
 */
using System;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using System.Threading;
using System.Threading.Tasks;

namespace MusicReader5
{
	public class HalfPageDisplayMode : DisplayMode
	{
		public static readonly DisplayMode instance = new HalfPageDisplayMode();
		
		/// <summary>
		/// Set by nextPage and previousPage, cleared by toPage, and set by checkPageNumber when it
		/// wraps into another piece.
		/// </summary>
		public bool secondHalf = false;
		
		private HalfPageDisplayMode()
		{
			
		}
		
		public override void nextFullPage()
		{
			nextPage();
		}
		public override void nextPage()
		{
			if(secondHalf)
			{
				DisplayMode.pageNumber = checkPageNumber( DisplayMode.pageNumber + getPageCountStep());
				secondHalf = false;
				currentMode().update();
			}
			else
			{
				MFile f = PlayListManager.getCurrentFile();
				PageOrder page_order = PageOrder.getPageOrder(f.piece_id, getPageNumber()-1 , true);
				CCRect screenArea = MainInterfaceScene.sharedInstance.contentArea();
				
				// A page that fits whole has no second half, so next goes straight to the
				// following page.
				if(pageFitsScreen(f, page_order, screenArea))
				{
					DisplayMode.pageNumber = checkPageNumber(DisplayMode.pageNumber + getPageCountStep());
					secondHalf = false;
					currentMode().update();
				}
				else
				{
					secondHalf = true;
					currentMode().update();
				}
			}
			notifyChange();
			
			DebugPrinter.printToConsole("Next Page Status:" + getPageNumber() + "-" + secondHalf);
		}
		
		/// <summary>
		/// Going back from the top half marks the previous page's bottom half, even when that page
		/// fits; update places a fitting page the same way in either half.
		/// </summary>
		public override void previousPage()
		{
			if(secondHalf)
			{
				
				secondHalf = false;
				currentMode().update();
			}
			else
			{
				
				secondHalf = true;
				DisplayMode.pageNumber = checkPageNumber(DisplayMode.pageNumber - getPageCountStep());
				currentMode().update();
				
			}
			notifyChange();
			DebugPrinter.printToConsole("Previous Page Status:" + getPageNumber() + "-" + secondHalf);
		}
		
		public override async Task update()
		{

			try
			{
				MFile f = PlayListManager.getCurrentFile();
				long ms_1 = DatabaseAccess.currentTimeMillis();
				PageOrder page_order = PageOrder.getPageOrder(f.piece_id, getPageNumber()-1 , true);
				PageTurn pageTurn = page_order.getPageTurn(PageTurn.view_half);
				long ms_2 = DatabaseAccess.currentTimeMillis();
				
				
				CCRect screenArea = MainInterfaceScene.sharedInstance.contentArea(); //getScreenSize
				
				
				MusicPageView display_page = MainInterfaceScene.sharedInstance.views[1];
				MusicPageView display_page_old = MainInterfaceScene.sharedInstance.views[0];

				// Reuses view 0 when it already holds the target page, otherwise draws into view
				// 1; the swap at the end leaves the shown page in view 0.
				if(getPageNumber() == display_page_old.getVirtualPage())
				{
					display_page = MainInterfaceScene.sharedInstance.views[0];
					display_page_old = MainInterfaceScene.sharedInstance.views[1];
				}		
				
				CCSize imageSize = calculateDisplaySize(page_order, pageTurn, f, getPageNumber(), screenArea);
				
				//compute pageTurn
				double halfPageHeight = pageTurn.value_double1;
				// Converts the split from a fraction of the full page to a fraction of the cropped
				// area. Example: split 0.6, crop_y 0.1, crop_h 0.8 give (0.6-0.1)/0.8 = 0.625.
				halfPageHeight = (halfPageHeight - page_order.crop_y)/page_order.crop_h;
				long ms_3 = DatabaseAccess.currentTimeMillis();
				f.preparePage(getPageNumber(), (int)imageSize.Width, (int)imageSize.Height, true, true); 
				long ms_4 = DatabaseAccess.currentTimeMillis();
				//PAGE ANPASSEN:
				foreach(MusicPageView mpv in MainInterfaceScene.sharedInstance.views)
				{
					// Hides all views but the old one, so the old page stays on screen until the
					// new one is shown.
					if(!display_page_old.Equals(mpv))
					{
						mpv.Visible = false;
					}
				}
				
				
				bool fitsScreen = pageFitsScreen(f, page_order, screenArea);
				
				display_page.ContentSize = new CCSize((float)imageSize.Width, (float)imageSize.Height);
				float display_x = screenArea.Origin.X + (float)(screenArea.Size.Width-imageSize.Width)/2;
				
				// In Cocos2D y grows upward, so origin Y aligns the page's bottom edge and shows
				// the bottom part; the other branch aligns the top edge and shows the top part.
				if(secondHalf || fitsScreen)
				{
					float display_y = screenArea.Origin.Y ;
					display_page.SetPosition(display_x, display_y);
				}
				else 
				{
					
					float display_y = screenArea.Origin.Y  +  screenArea.Size.Height - imageSize.Height;
					display_page.SetPosition(display_x, display_y);
				}
				
				//changes sizes
				display_page.align = MusicPageView.align_center;
				
				long ms_5 = DatabaseAccess.currentTimeMillis();
                await display_page.setData(getPageNumber(), f, true);
				
				//fill background
				MainInterfaceScene.sharedInstance.fillColor = new CCColor4B(255, 255, 255, 255);

				if (DisplayMode.invertColor())
				{
                    MainInterfaceScene.sharedInstance.borderColor = CCColor4B.Black;
                    MainInterfaceScene.sharedInstance.fillColor = new CCColor4B(0, 0, 0, 255);
                }
				else
				{
					MainInterfaceScene.sharedInstance.borderColor = CCColor4B.White;
				}
				MainInterfaceScene.sharedInstance.borderWidth = 0;
				// Bottom half: when the split is above 0.4, fillArea masks from the split line
				// upward, over the part already seen. Example: page height 1000, split 0.6 gives
				// start_filling = y + 1000*0.4 = y + 400.
				if(secondHalf && !fitsScreen)
				{
					if(halfPageHeight > 0.4) //mindesthoehe
					{
						float height = display_page.ContentSize.Height;
						float start_filling = display_page.PositionY + (float)Math.Max(0, display_page.ContentSize.Height*(1 - halfPageHeight));
						MainInterfaceScene.sharedInstance.fillArea = new CCRect(screenArea.Origin.X, start_filling, Math.Max(0, screenArea.Size.Width), height);
						
						if(start_filling > 0 && start_filling < display_page.PositionY+screenArea.Size.Height)
						{
							MainInterfaceScene.sharedInstance.fillArea = new CCRect(screenArea.Origin.X, start_filling, Math.Max(0, screenArea.Size.Width), height);
						}
						else
						{
							MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
						}
						
					}
					else 
					{
						MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
					}
				}
				else if(!fitsScreen)
				{
					// Top half: when the split is below 0.75, fillArea masks from the bottom up to
					// the split line. Example: area height 800, page height 1000, split 0.5 give
					// height 800-500 = 300.
					if(halfPageHeight < 0.75) //mindesthoehe
					{
						float start_filling = 0;
						float height =  Math.Max(0, screenArea.Size.Height - (float)(display_page.ContentSize.Height * halfPageHeight));
						
						if(height > 0 && height < screenArea.Size.Height)
						{
							MainInterfaceScene.sharedInstance.fillArea = new CCRect(screenArea.Origin.X, start_filling, Math.Max(0, screenArea.Size.Width), height);
						}
						else
						{
							MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
						}
					}
					else 
					{
						MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
					}
				}
				else if(fitsScreen)
				{
					MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
				}
				
				//------------------
				
				//change visibility
				display_page.Visible = true;
				
                // The old and spare views are emptied only after the new one is visible.
                await display_page_old.setData(-1, f , true); 
				display_page_old.Visible = false;
				
                await ((MusicPageView)MainInterfaceScene.sharedInstance.views[2]).setData(-1 , f, true); 
				MainInterfaceScene.sharedInstance.views[2].Visible = false;
				
				//arrange views array
				MainInterfaceScene.sharedInstance.views[1] = display_page_old;
				MainInterfaceScene.sharedInstance.views[0] = display_page;
				long ms_6 = DatabaseAccess.currentTimeMillis();
				
				
				// Cancels the previous background run first. i walks playlist pages through the
				// file's page count plus one. The pages right around the shown one are prepared,
				// and the other pages of this file are unprepared. When getFileForPage maps i to
				// another page number, only a different piece's cache is reset.
				CancellationToken cancelled = cancelPreviousPreparePages();	
				Task t = new Task(delegate {	
					//pre-prepare neighbouring pages
					for(int i=1; i <= f.getNumberOfPages() + 1; i++)
					{             
						if(isCancelled(cancelled))
						{
							return;
						}
						
						if (getPageNumber() - 1 <= i &&  i<= getPageNumber() + 1)
						{
							preparePage(i, screenArea);
						}
						else
						{
							MFile_PageNumber fp = PlayListManager.getFileForPage(i);
							if(i != fp.pageNumber) //also shift...
							{
								if(f.piece_id != fp.file.piece_id)
								{
									fp.file.resetCache();
								}
							}
							else
							{
								f.unpreparePage(i);
							}
						}
						
						GC.Collect();
					} 
					
				});
				
				t.Start();
				
				long ms_10 = DatabaseAccess.currentTimeMillis();
				
				DebugPrinter.printToConsole("HalfPageDisplayMode update():" + (ms_2 - ms_1) + "-" + (ms_3 - ms_2) + "-" + (ms_4-ms_3) + "-" + (ms_5-ms_4) + "-" + (ms_6-ms_5) + "-" + (ms_10-ms_6));
				
				
			}
			catch(Exception e)
			{
				DebugPrinter.printToConsole("Half-update:" + e.Message);
			}
		}
		
		//check imagesize relative to half page height,....
		private CCSize calculateDisplaySize(PageOrder po, PageTurn pt, MFile f, int page, CCRect screenArea)
		{
			
			//compare half page with current screenSize
			double half_height = pt.value_double1;
			// An out-of-range split is replaced by 0.5, written back to the PageTurn, and update()
			// is called on it.
			if(half_height < 0 || half_height > 1)
			{
				half_height = 0.5; 
				pt.value_double1 = 0.5;
                pt.update();
			}
			
			//calculate screenSize
			CCSize sizeScreen = calculateScreenSize(f, po, pt, screenArea);
			
			//calculate pageSize
			CCSize viewSize = calculatePageSize(f, po.page, sizeScreen, po );
			
			// Scales the page so the larger part around the split fits the area height. Example:
			// view height 1200 and split fraction 0.6 give a larger part of 720; with area height
			// 600, width and height are scaled by 600/720.
			double div = (half_height - po.crop_y)/po.crop_h;
			
			float div_size = (float)(viewSize.Height*Math.Max(div, 1-div));
			
			if(div_size > screenArea.Size.Height) //pageSize has to be decreased to fit on the screen...
			{
				viewSize.Width = (float)Math.Round(viewSize.Width * screenArea.Size.Height/div_size);
				viewSize.Height = (float)Math.Round(viewSize.Height * screenArea.Size.Height/div_size);
			}
			
			return viewSize;
		}
		
		private void preparePage(int n, CCRect screenArea)
		{
			MFile_PageNumber fp = PlayListManager.getFileForPage(n);
			if(fp.file == null)
			{
				return;
			}

			PageOrder page_order = PageOrder.getPageOrder(fp.file.piece_id, fp.pageNumber-1 , true);

			if(page_order == null)
			{
				return;
			}

			PageTurn pageTurn = page_order.getPageTurn(PageTurn.view_half);
			
			
			double height = pageTurn.value_double1;
			if(height < 0 || height > 1)
			{
				height = 0.5d; 
				pageTurn.value_double1 = 0.5;
                pageTurn.update();
			}
			
			CCSize imageSize = calculateDisplaySize(page_order, pageTurn, fp.file, fp.pageNumber, screenArea);
			fp.file.preparePage(fp.pageNumber, (int)imageSize.Width, (int)imageSize.Height, true, true);
		}
		
		
		/// <summary>
		/// For a page taller than the area, returns a virtual screen tall enough that the larger
		/// part fills the real height. Example: area 800 with split 0.6 gives 800/0.6 = 1333; split
		/// 0.3 uses 1-0.3 and gives 800/0.7 = 1142.
		/// </summary>
		public CCSize calculateScreenSize(MFile f, PageOrder po, PageTurn pt, CCRect screenArea)
		{
			if(pageFitsScreen(f, po, screenArea))
			{
				return screenArea.Size; 
			}
			double div = pt.value_double1;
			if(div < 0 || div > 1)
			{
				div = 0.5d; 
			}
			
			int width = (int)screenArea.Size.Width; 
			
			int height = (int)(screenArea.Size.Height/div);
			
			if(div < 0.5)
			{
				height = (int)(screenArea.Size.Height/(1-div));
			}
			
			return new CCSize(width, height);
		}
		
		
		
		/// <summary>
		/// Compares the aspect ratios of the cropped page and the area; true when the cropped page
		/// is relatively wider, so it fits without a split. Example: full crop on a 600x800 page
		/// gives 1.33, an area of 1000x800 gives 0.8, so the page does not fit.
		/// </summary>
		private bool pageFitsScreen(MFile f, PageOrder po, CCRect screenArea)
		{
			CCSize sizePage = f.getPageSize(po.page);
			return ((po.crop_h * sizePage.Height) / (po.crop_w * sizePage.Width)) < ((screenArea.Size.Height)/(screenArea.Size.Width));
		}
		
		public CCSize calculatePageSize(MFile f, int page_number, CCSize screen_size, PageOrder po)
		{
			//statt halber page gesamte page berechnen...
			return f.getPageSizeInside(page_number, (int)screen_size.Width, (int)screen_size.Height, po);
		}
		
		/// <summary>
		/// Moves one page per step; halves are handled by secondHalf.
		/// </summary>
		public override int getPageCountStep()
		{
			return 1;
		}

		/// <summary>
		/// A direct jump starts at the top half, unless checkPageNumber wraps back into a previous
		/// piece and sets the bottom half.
		/// </summary>
		public override void toPage(int page)
		{
			secondHalf = false;
			base.toPage(page);
		}

		public override bool isTurnedHalf()
		{
			return secondHalf;
		}
	}
}

/*
 * Scrolls pages continuously: view 0 holds the current page scaled to the screen width and view 1
 * the following page directly below it. Both views move upward as scrollProgress goes from 0 to 1.
 * StartScrolling shifts the start time back so the current progress is kept, then chains
 * updateLocation calls on the main thread for as long as running stays true. updateLocation turns
 * elapsed time into progress from the page's automatic page turn, which gives a pause and a total
 * in seconds, and advances a page when progress passes 1. update loads both views, positions them
 * through updateLocation and starts preparing the displayed pages.
 */
using System;
using Cocos2D;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using System.Threading;
using System.Threading.Tasks;

namespace MusicReader5
{
  public class ScrollDisplayMode : DisplayMode
  {
    public static readonly DisplayMode instance = new ScrollDisplayMode();

    private long pageStartTime = 0;   // time in millis when the page was first shown
    private double scrollProgress;     // 0-1; progress in scrolling
    private bool running;
    /// <summary>
    /// Height of view 0 once the current page is scaled to the screen width; update sets it and
    /// updateLocation reads it.
    /// </summary>
    private float h_top = 0;

    Timer timer;

    private ScrollDisplayMode()
    {
    }

    public void StartScrolling()
    {
      running = true;
      pageStartTime = DatabaseAccess.currentTimeMillis();
      // Keeps the position after a pause: the start time is moved back by the time that the
      // current progress represents.
      pageStartTime = getRealStartTime(pageStartTime);
      scheduleNewRun();
    }

    private long getRealStartTime(long pageStartTime)
    {
      MusicPageView v1 = MainInterfaceScene.sharedInstance.views[0];
      long pieceID = PlayListManager.getCurrentFile().piece_id;
      int page = v1.getVirtualPage();
      // A negative page or a missing page turn leaves the start time unchanged.
      if (page < 0)
        return pageStartTime;
      PageTurn pt1 = PageOrder.getPageOrder(pieceID, page - 1, true).getPageTurn(PageTurn.view_automatic);
      if (pt1 == null)
      {
        DebugPrinter.printToConsole("No Page Turn Specified");
        return pageStartTime;
      }
      int pause = pt1.value_int1 * 1000;
      int total = pt1.value_int2 * 1000;
      if (pause <= 0)
      {
        pageStartTime -= (long)(scrollProgress * total);
      }
      else
      {
        // This inverts the mapping in updateLocation. With pause 10000 and total 30000, a progress
        // of 0.75 moves the start back by 10000 + 0.25 * 40000 = 20000 ms.
        if (scrollProgress < 0.5)
          pageStartTime -= (long)(scrollProgress * (pause * 2));
        else
          pageStartTime -= pause + (long)((scrollProgress - 0.5) * ((total - pause) * 2));
      }

      return pageStartTime;
    }

    public void PauseScrolling()
    {
      running = false;
    }

    public bool isScrolling()
    {
      return running;
    }

    public override int getPageCountStep()
    {
      return 1;
    }

    public override void nextPage()
    {
      // Starting the new page at progress 0 with a fresh start time makes it scroll from its top.
      scrollProgress = 0;
      pageStartTime = DatabaseAccess.currentTimeMillis();
      base.nextPage();
    }

    public override void previousPage()
    {
      scrollProgress = 0;
      pageStartTime = DatabaseAccess.currentTimeMillis();
      base.previousPage();
    }

    public override async Task update()
    {
      long pieceID = PlayListManager.getCurrentFile().piece_id;
      CancellationToken cancelled = cancelPreviousPreparePages();
      int page1 = this.getPageNumber();
      int page2 = getPageNumber() + 1;
      DebugPrinter.printToConsole("Pages1:" + page1.ToString() + "/" + page2.ToString());

      MFile_PageNumber fp1 = PlayListManager.getFileForPage(page1);
      MFile_PageNumber fp2 = PlayListManager.getFileForPage(page2);
      page1 = fp1.pageNumber;
      page2 = fp2.pageNumber;
      MFile file1 = fp1.file;
      MFile file2 = fp2.file;
      DebugPrinter.printToConsole("Pages2:" + page1.ToString() + "/" + page2.ToString());

      CCRect screenArea = MainInterfaceScene.sharedInstance.contentArea();
      CCSize screenSize = screenArea.Size;
      CCSize theoreticalSize = MainInterfaceScene.sharedInstance.ContentSize;
      int modeToUse = 0;
      if (theoreticalSize.Width < theoreticalSize.Height)
      {
        modeToUse = Settings.getInt(Settings.displaymode_portrait_int, Settings.displaymode_one);
        modeToUse = Settings.getInt(Settings.displaymode_portrait_int + pieceID.ToString(), modeToUse);
      }
      else
      {
        modeToUse = Settings.getInt(Settings.displaymode_landscape_int, Settings.displaymode_half);
        modeToUse = Settings.getInt(Settings.displaymode_landscape_int + pieceID.ToString(), modeToUse);
      }
      CCSize pageSize1 = file1.getPageSize(file1.vPageToPage(page1));
      // Page height scaled by screen width over page width. For example, a 600×800 page on a
      // screen 900 wide gives 1200.
      h_top = (pageSize1.Height * screenSize.Width) / pageSize1.Width;
      CCSize pageSize2 = file2.getPageSize(file2.vPageToPage(page2));
      float h_bottom = 0;
      // A zero page width leaves the bottom height at 0 rather than dividing by zero.
      if (pageSize2.Width > 0)
        h_bottom = (pageSize2.Height * screenSize.Width) / pageSize2.Width;
      
      MusicPageView top_view = MainInterfaceScene.sharedInstance.views[0];
      top_view.Visible = true;
      top_view.ContentSize = new CCSize(screenSize.Width, h_top);
      top_view.align = MusicPageView.align_center;
      // Pages past the end page are cleared with page -1 and hidden.
      if (page1 <= getEndPage())
      {
        await top_view.setData(page1, file1, false);
        top_view.Visible = true;
      }
      else
      {
        await top_view.setData(-1, file1, false);
        top_view.Visible = false;
      }

      MusicPageView bottom_view = MainInterfaceScene.sharedInstance.views[1];
      bottom_view.Visible = true;
      bottom_view.ContentSize = new CCSize(screenSize.Width, h_bottom);
      bottom_view.align = MusicPageView.align_center;
      if (page2 <= getEndPage())
      {
        await bottom_view.setData(page2, file2, false);
        bottom_view.Visible = true;
      }
      else
      {
        await bottom_view.setData(-1, file2, false);
        bottom_view.Visible = false;
        // With no second page, preparation is centred on page1 alone.
        page2 = page1;
      }
      Task upd2 = bottom_view.update();
      await top_view.update();
      await upd2;  // for BUG page2 does not show
      updateLocation();
      // Keeps the top view's width but uses a fixed height of 100000 for preparing pages.
      CCSize preloadSheetViewSize = new CCSize(
        top_view.getSheetMusicViewSize().Width,                                 //新しいサイズ
        100000);
      startPreparePages(preloadSheetViewSize, page1, page2, cancelled);
    }

    private void updateLocation()
    {
      MusicPageView v1 = MainInterfaceScene.sharedInstance.views[0];
      MusicPageView v2 = MainInterfaceScene.sharedInstance.views[1];

      long millis = DatabaseAccess.currentTimeMillis() - pageStartTime;
      long pieceID = PlayListManager.getCurrentFile().piece_id;
      int page = v1.getVirtualPage();
      if (page < 0)
        return;
      PageTurn pt1 = PageOrder.getPageOrder(pieceID, page - 1, true).getPageTurn(PageTurn.view_automatic);
      if (pt1 == null)
      {
        DebugPrinter.printToConsole("No Page Turn Specified");
        return;
      }
      int pause = pt1.value_int1 * 1000;
      int total = pt1.value_int2 * 1000;

      // While paused, progress is not recomputed, so the views are repositioned at the same place.
      if (running)
      {
        // Without a pause, progress grows linearly over total. With a pause, the first pause ms
        // cover 0–0.5 and the rest cover 0.5–1. For example, pause 10000 and total 30000 give 0.25
        // at 5000 ms and 0.5 + 10000 / 40000 = 0.75 at 20000 ms.
        if (pause <= 0)
        {
          scrollProgress = (double)millis / (double)total;
        }
        else
        {
          if (millis < pause)
            scrollProgress = ((double)millis) / (pause * 2);
          else
            scrollProgress = 0.5 + (((double)millis) - pause) / ((total - pause) * 2);
        }
      }
      if (scrollProgress > 1)
      {
        scrollProgress = 0;
        pageStartTime = DatabaseAccess.currentTimeMillis();
        // This calls the base nextPage; progress and the start time were already reset just above.
        base.nextPage();
      }

      // At progress 0 the top of view 0 sits at the top of the area, and at 1 its bottom reaches
      // it. For example, with area height 1000 and h_top 1200, progress 0.5 gives y = -200 + 600 =
      // 400.
      float y = MainInterfaceScene.sharedInstance.contentArea().Size.Height - h_top + (float)(h_top * scrollProgress);
      
      DebugPrinter.printToConsole("Update Location:" + y.ToString());
      v1.SetPosition(0, y);
      // View 1 is kept directly beneath view 0.
      v2.SetPosition(0, y - v1.ContentSize.Height);
    }

    public override bool isTurnedHalf()
    {
      return false;
    }

    private void scheduleNewRun()
    {
      // Each run schedules the next one; the chain stops after PauseScrolling clears running.
      if (running)
      {
        MainThreadScheduler.schedule(() =>
        {
          updateLocation();
          scheduleNewRun();
        });
      }
    }
  }
}

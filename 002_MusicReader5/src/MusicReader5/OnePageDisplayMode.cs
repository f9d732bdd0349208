/*
 * Shows one page of sheet music at a time, with an optional half-page turn state in which the top
 * of the screen already shows the next page while the bottom keeps the lower part of the current
 * page. nextPage enters that state when the current page's page order has a half-page turn, and a
 * second nextPage makes the full turn. previousPage leaves the state without changing the page,
 * and toPage always clears it. update fills view 0 and view 1 from the halfPage flag, draws the
 * divider band through the scene's fillArea and hides all other views. It starts preparing nearby
 * pages only when the display is not half-turned.
 */
using System;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using System.Threading.Tasks;
using Microsoft.Kiota.Abstractions;
using System.Threading;

namespace MusicReader5
{
  public class OnePageDisplayMode : DisplayMode
  {
    public static readonly DisplayMode instance = new OnePageDisplayMode();

    /// <summary>
    /// True while the screen is split. It is read by update to choose the view layout and reset by
    /// every full page move.
    /// </summary>
    private bool halfPage;
    /// <summary>
    /// Set together with halfPage by nextPage; update clears it and then refreshes only view 1,
    /// leaving view 0 without an update call for that one pass.
    /// </summary>
    private bool halfPageChange;
    private bool firstHalfTurn = true;

    private OnePageDisplayMode()
    {
    }

    public override async Task update()
    {
      try
      {
        CancellationToken cancelled = cancelPreviousPreparePages();
        double currentMilli = DrawingsView.GetCurrentMilli();
        MainInterfaceScene.sharedInstance.fillArea = CCRect.Zero;
        long pieceID = PlayListManager.getCurrentFile().piece_id;

        // The return value is discarded; the call is made for its side effect before the page
        // numbers below are read.
        getPageNumber();   // deal with out of bounds
        CCRect area = MainInterfaceScene.sharedInstance.contentArea();

        int page1 = this.getPageNumber(), page2 = getPageNumber() + 1;
        double currentMilli2 = DrawingsView.GetCurrentMilli();
        MusicPageView view1 = MainInterfaceScene.sharedInstance.views[0];
        view1.ZOrder = 3;
        Task set1 = this.setPageToView(view1, page1, area, false, halfPage);
        double currentMilli3 = DrawingsView.GetCurrentMilli();
        Task set2 = null;
        MusicPageView view2 = MainInterfaceScene.sharedInstance.views[1];
        // Half-turned: view 1 shows the top part of the next page. Otherwise view 1 is cleared
        // with page -1 and hidden, and page2 falls back to page1 so preparation treats a single
        // page.
        if (halfPage)
        {
          view2.ZOrder = 3;
          set2 = setPageToView(view2, page2, area, true, false);
        }
        else
        {
          MFile file2 = PlayListManager.getFileForPage(page2).file;
          await view2.setData(-1, file2, false);
          view2.Visible=false;
          page2 = page1;
        }
        double currentMilli4 = DrawingsView.GetCurrentMilli();
        await set1;
        if (halfPageChange)
        {
          halfPageChange = false;
          if (set2 != null)
            await set2;
          Task update = view2.update();
          await update;
        }
        else
        {
          Task upd1 = view1.update();
          if (set2 != null)
            await set2;
          Task upd2 = view2.update();
          await upd1;
          await upd2;
        }
        double currentMilli5=DrawingsView.GetCurrentMilli();

        foreach (MusicPageView v in MainInterfaceScene.sharedInstance.views)
        {
          if(!view1.Equals(v) && !view2.Equals(v))
            v.Visible = false;
        }

        if(!halfPage)
        {
          startPreparePages(view1.getSheetMusicViewSize(), page1, page2, cancelled);
        }

        double currentMilli6 = DrawingsView.GetCurrentMilli();
        // Logs the duration of each of the five stages between the timestamps above.
        DebugPrinter.printToConsole("One Page DisplayMode Update :" + (currentMilli2 - currentMilli).ToString() + "-"+(currentMilli3 - currentMilli2).ToString() + "-" + (currentMilli4 - currentMilli3).ToString() + "-"+(currentMilli5 - currentMilli4).ToString() + "-"+(currentMilli6 - currentMilli5).ToString());
      }
      catch (Exception e)
      {
        // Any exception inside update is logged here and not rethrown, so the returned task does
        // not fault.
        DebugPrinter.printToConsole("One-Update:" + e.Message + "-" + e.StackTrace);
      }
    }

    public override int getPageCountStep()
    {
      return 1;
    }

    public override void nextPage()
    {
      MFile_PageNumber fp = PlayListManager.getFileForPage(getPageNumber() + 1);
      // The half turn is skipped when the lookup for the next page gives the current page number
      // within the current piece.
      bool currentFile = fp.pageNumber == getPageNumber() && fp.file.piece_id == PlayListManager.getCurrentFile().piece_id;
      if (useHalfPage() && !halfPage && !currentFile)
      {
        halfPage = true;
        halfPageChange = true;
        // The returned task is not awaited, so nextPage returns before the redraw completes.
        currentMode().update();
        this.notifyChange();
      }
      else
      {
        halfPage = false;
        base.nextPage();
      }
    }

    public override void previousPage()
    {
      // From the half-turned state, going back only restores the full current page and keeps the
      // page number.
      if (halfPage)
      {
        halfPage = false;
        currentMode().update();
        this.notifyChange();
      }
      else
      {
        halfPage = false;
        base.previousPage();
      }
    }

    public bool halfTurned()
    {
      return halfPage;
    }

    private bool useHalfPage()
    {
      if (halfPage)
        return true;
      // Page orders use zero-based indexes, so page n is looked up at n - 1; a missing entry means
      // no half turn.
      PageOrder po = PageOrder.getPageOrder(PlayListManager.getCurrentFile().piece_id, getPageNumber() - 1, true);
      if (po == null)
        return false;
      return PageTurn.hasHalfPageTurn(po);
    }

    private async Task setPageToView(MusicPageView view, int page, CCRect screenArea, bool topHalf, bool bottomHalf)
    {
      screenArea = new CCRect(screenArea.Origin.X, screenArea.Origin.Y, screenArea.Size.Width, screenArea.Size.Height);
      MFile_PageNumber fp = PlayListManager.getFileForPage(page);
      MFile file = fp.file;
      PageOrder po = PageOrder.getPageOrder(file.piece_id, fp.pageNumber - 1, true);
      // Without a page order entry the view is left untouched and no data is set.
      if (po == null)
        return;
      CCSize originalSize = file.getPageSize(po.page);
      CCSize crop_values = new CCSize((float)(originalSize.Width * po.crop_w), (float)(originalSize.Height * po.crop_h));
      view.SetPosition(screenArea.Origin.X, screenArea.Origin.Y);
      view.align = MusicPageView.align_center;
      view.Visible = true;
      // The divider band is 6‰ of the area height, made even so it splits evenly around the turn
      // line. For example, 1000 gives 6, and 1100 gives 6.6, which rounds to 7 and is then raised
      // to 8.
      int height = (int)Math.Round(((screenArea.Size.Height * 6f) / 1000f));   // 6 promille
      if (height % 2 == 1)
        height++;
      int border = (int)Math.Round(((screenArea.Size.Height * 1f) / 1000f));
      if (!topHalf && !bottomHalf)
        view.ContentSize = screenArea.Size;
      else if (topHalf)
      {
        float addY = screenArea.Origin.Y;
        // The turn line belongs to the page before this one, the page currently shown in the
        // bottom part, so the split is read from that page's order.
        MFile_PageNumber fp2 = PlayListManager.getFileForPage(page - 1);
        po = PageOrder.getPageOrder(fp2.file.piece_id, fp2.pageNumber - 1, true);
        float y = getHalfY(po, fp2.file, screenArea);
        MainInterfaceScene.sharedInstance.fillColor = new CCColor4B(204, 213, 240);
        MainInterfaceScene.sharedInstance.borderColor = new CCColor4B(81, 100, 141);
        MainInterfaceScene.sharedInstance.borderWidth = border;
        // The band is centred on the turn line y and spans the full width; height / 2 is integer
        // division.
        MainInterfaceScene.sharedInstance.fillArea = new CCRect(screenArea.Origin.X, addY + y - height / 2, screenArea.Size.Width, height);

        view.ContentSize = new CCSize(screenArea.Size.Width, screenArea.Size.Height - y - height / 2);
        view.SetPosition(screenArea.Origin.X, addY + y + height);
        // Shifts the page down by y + height inside the view, so the part shown is the page's top
        // above the band.
        view.PageLocation = new CCRect(0, -y - height, screenArea.Size.Width, screenArea.Size.Height);
        view.align = MusicPageView.align_center;
      }
      else if (bottomHalf)
      {
        float addY = screenArea.Origin.Y;
        float y = getHalfY(po, file, screenArea);
        // The bottom view runs from the area's bottom edge up to one band height below the turn
        // line and shows the page unshifted.
        view.ContentSize = new CCSize(screenArea.Size.Width, y - height);
        view.SetPosition(screenArea.Origin.X, addY);
        view.PageLocation = new CCRect(0, 0, screenArea.Size.Width, screenArea.Size.Height);
      }

      await view.setData(fp.pageNumber, file, false);
    }

    private float getHalfY(PageOrder po, MFile file, CCRect screenArea)
    {
      PageTurn pt = po.getPageTurn(MusicReader5_DB.PageTurn.view_one);
      // A stored value of 0 counts as unset; it is replaced with the page middle (0.5) and written
      // back through pt.update().
      if (pt.value_double1 == 0)
      {
        pt.value_double1 = 0.5;
        pt.update();
      }
      double yDouble = pt.value_double1;
      // Converts the fraction of the full page into a fraction of the cropped region. For example,
      // 0.5 with crop_y 0.1 and crop_h 0.8 gives 0.5.
      yDouble = (yDouble - po.crop_y) / po.crop_h;
      CCSize size = file.getPageSizeInside(po.page, (int)screenArea.Size.Width, (int)screenArea.Size.Height, po);
      // Gives the turn line's height above the area bottom, with the fitted page's top placed at
      // the area's top. For example, an area 1000 high, a page 800 high and yDouble 0.25 give 200
      // + 600 = 800.
      return screenArea.Size.Height - size.Height + size.Height * (float)(1 - yDouble);
    }

    public override void toPage(int page)
    {
      halfPage = false;
      base.toPage(page);
    }

    public override bool isTurnedHalf()
    {
      return halfPage;
    }
  }
}

using System;
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;

namespace MusicReader5
{
  public class TwoPageDisplayMode : DisplayMode
  {
    public static readonly DisplayMode instance = new TwoPageDisplayMode();

    /// <summary>
    /// Set by update when the right side shows a following piece that has only one page; nextPage
    /// then moves into that piece.
    /// </summary>
    private bool nextPieceOnePage = false;

    private TwoPageDisplayMode()
    {
    }

    public override async Task update()
    {
      long pieceID = PlayListManager.getCurrentFile().piece_id;
      CancellationToken cancelled = cancelPreviousPreparePages();
      int borderTwoSide = 5;
      int page1 = this.getPageNumber();
      int page2 = getPageNumber() + 1;
      int mode = getDisplayState(pieceID, Settings.displaymode_two);
      if(mode == Settings.displaymode_two_state_pagedefined)
      {
        // An odd page is rounded up to the even page of its pair, with the previous index as a
        // fallback. For example, page 3 looks up index 3 for page 4 and then index 2. A missing
        // page turn means state 12.
        int pageForSetting=page1;
        if(pageForSetting%2==1)
          pageForSetting++;
        PageOrder po = PageOrder.getPageOrder(pieceID, pageForSetting - 1, true);
        if(po==null)
          po = PageOrder.getPageOrder(pieceID, pageForSetting -2, true);
        PageTurn pt = po.getPageTurn(PageTurn.view_two);
        if (pt != null)
        {
          mode = pt.value_int1;
        }
        else
        {
          mode = Settings.displaymode_two_state_12;
        }
      }
      if (mode == Settings.displaymode_two_state_32 && this.getPageNumber() % 2 == 0)
      {
        page1 = getPageNumber() + 1;
        page2 = getPageNumber();
        // A swapped pair past the end page gets page1 = -1, and the left view is hidden.
        if (page1 > getEndPage())
          page1 = -1;
      }

      MFile_PageNumber fp1 = PlayListManager.getFileForPage(page1);
      MFile_PageNumber fp2 = PlayListManager.getFileForPage(page2);
      // A -1 marker is kept only when both lookups fall in the same piece; otherwise the
      // file-local page number is used.
      if (page1 != -1 || fp1.file.piece_id != fp2.file.piece_id)
        page1 = fp1.pageNumber;
      if (page2 != -1 || fp1.file.piece_id != fp2.file.piece_id)
        page2 = fp2.pageNumber;
      MFile file1 = fp1.file;
      MFile file2 = fp2.file;

      CCRect screenArea = MainInterfaceScene.sharedInstance.contentArea();
      CCSize screenSize = screenArea.Size;
      MusicPageView view = MainInterfaceScene.sharedInstance.views[0];
      view.SetPosition(screenArea.Origin.X, screenArea.Origin.Y);
      view.Visible = true;
      // Each view is half the width minus 2 minus borderTwoSide / 2 (integer 2). For example, a
      // width of 1000 gives 496 per view, and view 1 starts at x + 507.
      view.ContentSize = new CCSize(screenSize.Width / 2f - 2f - borderTwoSide / 2, screenSize.Height);
      view.align = MusicPageView.align_right;
      Task set1 = null;
      if (page1 <= getEndPage())
      {
        set1 = view.setData(page1, file1, false);
        if(page1==-1)
          view.Visible = false;
      }
      else
      {
        set1 = view.setData(-1, file1, false);
        view.Visible = false;
      }

      bool no_line = false;
      MusicPageView view2 = MainInterfaceScene.sharedInstance.views[1];
      view2.SetPosition(screenArea.Origin.X + screenSize.Width / 2f + 2f + borderTwoSide, screenArea.Origin.Y);
      view2.Visible = true;
      view2.ContentSize = new CCSize(screenSize.Width / 2f - 2f - borderTwoSide / 2, screenSize.Height);
      view2.align = MusicPageView.align_left;
      // Counts as the same file only when both pages are in one piece and are different pages.
      bool sameFile = fp1.file.piece_id == fp2.file.piece_id && !(fp1.pageNumber == fp2.pageNumber);
      nextPieceOnePage = (fp1.file.piece_id != fp2.file.piece_id && fp2.file.getNumberOfPages() == 1);
      Task set2 = null;
      if (page2 <= getEndPage() && (sameFile || nextPieceOnePage))
      {
        // If page 1 of the same piece lands on the right, the right view is hidden instead and no
        // divider is drawn.
        if (!(page2 == 1 && file1.piece_id == file2.piece_id))
        {
          set2 = view2.setData(page2, file2, false);
        }
        else
        {
          set2 = view2.setData(-1, file2, false);
          view2.Visible = false;
          page2 = page1;
          no_line=true;
        }
      }
      else
      {
        set2 = view2.setData(-1, file2, false);
        view2.Visible = false;
        page2 = page1;
        no_line=true;
      }
      await set1;   // important for load button to go away
      Task update1=view.update();
      // Each view is updated only after its own setData has finished, while the two loads run
      // concurrently.
      await set2;
      Task update2=view2.update();
      await update1;
      await update2;
      if (mode == Settings.displaymode_two_state_32 && !no_line)
      {
        // The divider is drawn when the pair is out of order, skips pages or spans two pieces. It
        // is a 5-pixel band just right of the centre, starting at y = 0.
        if ((page1 > page2 || page1 + 1 < page2 || file1.piece_id != file2.piece_id))
        {
          MainInterfaceScene.sharedInstance.fillColor = new CCColor4B(81, 100, 141);
          MainInterfaceScene.sharedInstance.borderColor =CCColor4B.White;
          MainInterfaceScene.sharedInstance.borderWidth = 0;
          MainInterfaceScene.sharedInstance.fillArea = new CCRect(screenArea.Origin.X + screenSize.Width / 2f + 2f, 0, 5f, screenSize.Height);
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

      foreach (MusicPageView v in MainInterfaceScene.sharedInstance.views)
      {
        if (!view.Equals(v) && !view2.Equals(v))
          v.Visible = false;
      }
      startPreparePages(view.getSheetMusicViewSize(), page1, page2, cancelled);
    }

    public override int getPageCountStep()
    {
      // Only state 12 shows a fresh pair on each turn, so it steps by 2; the other states step by
      // 1.
      if (getDisplayState(PlayListManager.getCurrentFile().piece_id, Settings.displaymode_two) == Settings.displaymode_two_state_12)
        return 2;
      return 1;
    }

    public override void nextPage()
    {
      if(nextPieceOnePage)
      {
        PlayListManager.nextPiece();
        pageNumber=DisplayMode.pageNumber = 1;
      }
      base.nextPage();
      int state = getDisplayState(PlayListManager.getCurrentFile().piece_id, Settings.displaymode_two);
      // An extra step is taken in state 32 on an even page, or in state 23, once the page is at or
      // past the current piece's end page.
      bool check1 = state == Settings.displaymode_two_state_32 && pageNumber % 2 == 0 && !(pageNumber < PlayListManager.getEndPageCurrent());
      bool check2 = state == Settings.displaymode_two_state_23 && !(pageNumber < PlayListManager.getEndPageCurrent());
      if (check1 || check2)
      {
        base.nextPage();
      }
    }

    public override void previousPage()
    {
      base.previousPage();
      int pageCount = PlayListManager.getEndPageCurrent() - PlayListManager.getStartPageCurrent() + 1;
      // For a single-page piece, one more step back is taken when the previous piece has an odd
      // number of page-order entries.
      if (pageCount == 1)
      {
        PlayList pl = PlayList.getCurrent();
        if (pl == null)
          return;
        PlayList_Piece plBefore = pl.getPreviousPiece();
        if (PageOrder.getPageOrderList(plBefore.piece_id, true).Count % 2 == 1)
          base.previousPage();
      }
      else if (pageNumber == PlayListManager.getEndPageCurrent() - 1 && pageCount % 2 == 1)
      {
        // Landing on the second-to-last page of a piece with an odd page count moves forward one.
        // For example, a 5-page piece at page 4 goes to page 5.
        base.toPage(this.getPageNumber() + 1);
      }
    }

    public override bool isTurnedHalf()
    {
      return false;
    }
  }
}

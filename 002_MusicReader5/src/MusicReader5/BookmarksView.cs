/*
 * Draws a page's bookmarks as labels on a touch layer and lets the user select, create and drag
 * them while edit mode is on. setData loads the bookmarks for a piece, page and page order and
 * keeps any selection by id. update then rebuilds or refreshes the child labels. The touch
 * handlers change selection, position and the pending new bookmark, and call update. Static
 * members act on every instance at once, and those instances are tracked in a shared list.
 */
using System;
using System.Collections.Generic;
using Cocos2D;
using MusicReader5_DB;
using COMMON.UI;
using System.Threading.Tasks;

namespace MusicReader5
{
    public class BookmarksView : CCLayer
    {
        /// <summary>
        /// Every constructed view is added here and nothing in this class removes it, so the static
        /// helpers reach all views ever created.
        /// </summary>
        private static List<BookmarksView> list = new List<BookmarksView>();
        /// <summary>
        /// One lock shared by all instances, so only one view at a time swaps out its child labels.
        /// </summary>
        private static object updateLock = new object();
        public static void clearSelection()
        {
            foreach (BookmarksView b in list)
            {
                b.selected = null;
                b.update();
            }
        }

        /// <summary>
        /// When edit mode is switched off and at least one view had touch enabled, the browser
        /// returns to the menu display and selections are cleared. The main scene takes touches
        /// only while editing is off.
        /// </summary>
        public static void enableEdit(bool on)
        {
            bool found = false;
            foreach (BookmarksView b in list)
            {
                found |= b.TouchEnabled;
                b.TouchEnabled = on;
            }
            MainInterfaceScene.sharedInstance.TouchEnabled = !on;
            if (!on)
            {
                if (found)
                {
                    BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, null);
                    clearSelection();
                }
            }
        }
        public static bool hasEnableEdit()
        {
            foreach (BookmarksView b in list)
            {
                if (b.TouchEnabled)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// When true, the next update rebuilds every label even if the selected bookmark is
        /// visible; setData sets it after finding the previous selection again.
        /// </summary>
        private bool updateAllNow = false;
        long piece_id = -1;
        int ann_page = -1;
        long page_order_id = -1;
        List<Bookmark> imgs = new List<Bookmark>();

        private List<CCLabel> bookmarksSprite = new List<CCLabel>();
        protected Bookmark selected = null;
        /// <summary>
        /// Set while a multi-touch gesture is in progress, so moves and ends are forwarded to the
        /// main scene.
        /// </summary>
        private bool blockSingleTouch = false;
        public BookmarksView()
        {
            this.TouchEnabled = false;
            list.Add(this);
        }

        /// <summary>
        /// The selection is matched by id against the new list because the reloaded Bookmark
        /// objects are new instances. On an exception the fields set before the failure keep their
        /// new values and the error is only logged.
        /// </summary>
        public void setData(long piece_id, int ann_page, long page_order_id)
        {
            try
            {
                long time1 = DatabaseAccess.currentTimeMillis();
                this.piece_id = piece_id;
                this.ann_page = ann_page;
                this.page_order_id = page_order_id;
                imgs = Bookmark.getCurrentBookmarks(piece_id, ann_page, page_order_id);
                long time2 = DatabaseAccess.currentTimeMillis();
                long time3 = DatabaseAccess.currentTimeMillis();

                if (selected != null)
                {
                    Bookmark previous = selected;
                    selected = null;
                    foreach (Bookmark bm in imgs)
                    {
                        if (bm.id == previous.id)
                        {
                            selected = bm;
                            this.updateAllNow = true;
                        }
                    }
                }
                newImage = null;
                long time4 = DatabaseAccess.currentTimeMillis();
                // Logs the load time, a second load timing taken right after it, and the time
                // spent matching the selection.
                DebugPrinter.printToConsole("Bookmark Set Data:" + (time2 - time1) + "-" + (time3 - time1) + "-" + (time4 - time3));
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Bookmark Set Data Error:" + e.Message);
            }

        }


        /// <summary>
        /// Takes one of three paths, in order. If a bookmark has just been created by a tap, only
        /// its label is added. If the selection is visible and no full rebuild is due, only that
        /// label is refreshed. Otherwise all labels are rebuilt. Does nothing while piece_id is -1.
        /// </summary>
        public async Task update()
        {
            try
            {
                if (piece_id != -1)
                {
                    if (newImage != null)
                    {
                        CCLabel img = newImage.getObject(this.ContentSize.Width, this.ContentSize.Height);
                        if (img.Parent == null)
                        {
                            this.AddChild(img);
                        }
                        return;
                    }
                    if (!updateAllNow && selected != null && selected.displayedOnScreen())
                    {
                        selected.getObject(this.ContentSize.Width, this.ContentSize.Height);
                        return;
                    }
                    string debugString = "";


                    if (updateAllNow)
                    {
                        Bookmark.getCurrentBookmarks(piece_id);
                    }
                    updateAllNow = false;
                    bookmarksSprite = new List<CCLabel>();
                    // Labels are built outside the lock, and a bookmark with no label is logged
                    // and left out.
                    foreach (Bookmark g in imgs)
                    {
                        CCLabel img = g.getObject(this.ContentSize.Width, this.ContentSize.Height);
                        if (img != null)
                        {
                            if (!img.Texture.IsTextureDefined)
                            {
                                DebugPrinter.printToConsole("Texture Null");
                            }
                            bookmarksSprite.Add(img);
                        }
                        else
                        {
                            DebugPrinter.printToConsole("No Texture");
                        }
                    }

                    lock (BookmarksView.updateLock)
                    {
                        long time1 = DatabaseAccess.currentTimeMillis();
                        // All children are removed first so labels of deleted or reloaded
                        // bookmarks do not stay on screen.
                        this.RemoveAllChildren();
                        long time2 = DatabaseAccess.currentTimeMillis();
                        foreach (CCLabel img in bookmarksSprite)
                        {

                            long time5 = DatabaseAccess.currentTimeMillis();
                            debugString += "Texture:" + img.Texture + "\n";
                            if (img != null)
                            {
                                if (img.Parent == null)
                                {
                                    this.AddChild(img);
                                }
                            }
                            long time6 = DatabaseAccess.currentTimeMillis();
                            debugString += "Add Bookmark:" + (time6 - time5) + "\n";

                        }
                        long time7 = DatabaseAccess.currentTimeMillis();

                    }
                }

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Bookmark Update Error:" + e.Message);
            }
        }
        /// <summary>
        /// Only the first bookmark under the touch decides the result: it returns true after
        /// navigating to the linked bookmark, or false if that bookmark has no link. Later
        /// overlapping bookmarks are not checked.
        /// </summary>
        public bool followBookmarkLink(CCTouch t)
        {
            if (!Visible)
            {
                return false;
            }
            CCPoint p;
            p = ConvertTouchToNodeSpace(t);

            foreach (Bookmark b in imgs)
            {
                if (b.onScreenRect(this.ContentSize.Width, this.ContentSize.Height).ContainsPoint(p))
                {
                    Bookmark linked = b.getLinkedBookmark();
                    if (linked == null)
                    {
                        return false;
                    }
                    else
                    {
                        linked.goToBookmark();
                        return true;
                    }

                }
            }
            return false;
        }
        CCPoint startPoint;
        long startTime;
        /// <summary>
        /// Bookmark created by the latest tap on empty space. TouchesEnded turns it into the
        /// selection.
        /// </summary>
        Bookmark newImage;
        /// <summary>
        /// Outlines the selected bookmark in orange, using the same rectangle that is used for hit
        /// testing.
        /// </summary>
        public override void Draw()
        {
            if (selected != null)
            {
                CCRect r = selected.onScreenRect(ContentSize.Width, ContentSize.Height);
                CCDrawingPrimitives.Begin();
                CCDrawingPrimitives.DrawRect(r, CCColor4B.Orange);
                CCDrawingPrimitives.End();
            }
        }
        public override async void TouchesBegan(System.Collections.Generic.List<CCTouch> touches)
        {
            if (touches.Count > 1)
            {
                blockSingleTouch = true;
                return;
            }
            // A touch inside the current selection keeps it, so a following move drags that
            // bookmark instead of picking another.
            startPoint = ConvertTouchToNodeSpace(touches[0]);
            if (selected != null)
            {
                CCRect r = selected.onScreenRect(ContentSize.Width, ContentSize.Height);
                if (r.ContainsPoint(startPoint))
                {
                    return;
                }
            }
            foreach (Bookmark bookmark in imgs)
            {
                if (bookmark.onScreenRect(this.ContentSize.Width, this.ContentSize.Height).ContainsPoint(startPoint))
                {
                    selected = bookmark;
                    return;
                }
            }
            // A tap on empty space while something is selected only deselects it and hides the
            // browser editor. It takes a second tap to create a bookmark.
            if (selected != null)
            {
                selected = null;
                newImage = null;
                BrowserWindow.Instance().doJavascript("hideEdit();");
                return;
            }
            this.startTime = DatabaseAccess.currentTimeMillis();
            // Positions are stored as fractions of the layer size, for example a tap at 400 on an
            // 800 wide layer gives x = 0.5. A new bookmark is 4% of the size in each direction and
            // is created only for points strictly inside the layer.
            double x = startPoint.X / ContentSize.Width;
            double y = startPoint.Y / ContentSize.Height;
            double height = 0.04;
            double width = 0.04;

            if (x > 0 && y > 0 && x < 1 && y < 1)
            {
                Bookmark bookmark = new Bookmark("New Bookmark", piece_id, page_order_id, x, y, width, height);
                imgs.Add(bookmark);
                // update runs before newImage is assigned, so it may take the full rebuild path.
                // Afterwards newImage makes later updates add only this label.
                update();
                this.newImage = bookmark;
            }
        }
        public override void TouchesMoved(System.Collections.Generic.List<CCTouch> touches)
        {
            if (blockSingleTouch)
            {
                MainInterfaceScene.sharedInstance.TouchesMoved(touches);
                return;
            }
            CCPoint current = ConvertTouchToNodeSpace(touches[0]);
            if (selected != null)
            {
                // The bookmark moves with the finger and startPoint is advanced each time, so the
                // start point stays inside the moved rectangle. Each step adds only the new delta,
                // for example 40 px on an 800 wide layer adds 0.05 to x.
                if (selected.onScreenRect(ContentSize.Width, ContentSize.Height).ContainsPoint(startPoint))
                {
                    selected.x += (current.X - startPoint.X) / ContentSize.Width;
                    selected.y += (current.Y - startPoint.Y) / ContentSize.Height;
                    update();
                    startPoint = current;
                    return;
                }

            }
        }

        /// <summary>
        /// Only the multi-touch flag is reset. A pending new bookmark and the selection are left as
        /// they are.
        /// </summary>
        public override void TouchesCancelled(System.Collections.Generic.List<CCTouch> touches)
        {
            this.blockSingleTouch = false;
        }
        /// <summary>
        /// Runs after every gesture, whether a tap or a drag. The selection's own update is called,
        /// bookmarks for the piece are loaded again, and the browser edit panel opens for the
        /// selected id.
        /// </summary>
        public override void TouchesEnded(System.Collections.Generic.List<CCTouch> touches)
        {
            if (blockSingleTouch)
            {
                MainInterfaceScene.sharedInstance.TouchesEnded(touches);
                blockSingleTouch = false;
            }
            if (newImage != null)
            {
                selected = newImage;
                newImage = null;
            }
            if (selected != null)
            {
                selected.update();
                Bookmark.getCurrentBookmarks(piece_id);
                BrowserWindow.Instance().doJavascript("showBookmarkEdit(" + selected.id + ");");
                update();
            }
        }

        /// <summary>
        /// Resets the identifiers so update does nothing until setData is called again. Loaded
        /// bookmarks and the selection are kept.
        /// </summary>
        public void clear()
        {
            piece_id = -1;
            ann_page = -1;
            page_order_id = -1;
        }
    }
}

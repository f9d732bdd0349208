/*
 * Shows one sheet-music page as a stack of same-sized layers: the score, bookmarks, drawings,
 * symbols, text and settings. setData loads every layer for a virtual page, and update then
 * applies that page's stored crop and refreshes each layer. setCrop sizes and positions all layers
 * together and covers the parts outside the crop with three opaque rectangles in the background
 * colour. Pinch and drag handlers move and scale all layers in step. confirmCrop reads the visible
 * region back as page fractions, saves it, and resets the zoom.
 */
using System;
using System.Threading.Tasks;

using Cocos2D;

namespace MusicReader5
{
    public class MusicPageView : CCLayerColor
    {

        /// <summary>
        /// The score layer; every other layer copies its Position, Scale and ContentSize so their
        /// overlays line up with the notes.
        /// </summary>
        private SheetMusicView music;
        private DrawingsView drawings;
        private SymbolsView symbols;
        private TextView texts;
        private BookmarksView bookmarks;
        private SettingView settings;
        /// <summary>
        /// Opaque masks that setCrop adds over the parts of the view outside the crop: rect1 to the
        /// left, rect2 to the right and rect3 along the bottom.
        /// </summary>
        public readonly CCLayerColor rect1 = new CCLayerColor();
        public readonly CCLayerColor rect2 = new CCLayerColor();
        public readonly CCLayerColor rect3 = new CCLayerColor();

        /// <summary>
        /// The view's own frame, kept in step with ContentSize by the setter below; the crop maths
        /// measures against it.
        /// </summary>
        public CCRect PageLocation = new CCRect(0, 0, 0, 0);
        /// <summary>
        /// Horizontal placement used by setCrop; it only takes effect when the crop is narrower
        /// than the view and leaves spare width.
        /// </summary>
        public int align = align_center;
        public static readonly int align_left = 0;
        public static readonly int align_center = 1;
        public static readonly int align_right = 2;

        /// <summary>
        /// Static, so all page views share it; when the background colour differs from the previous
        /// setData call, the file's cache is reset.
        /// </summary>
        private static CCColor3B lastColor = CCColor3B.Red;

        public MusicPageView()
            : base()
        {
            this.Opacity = 255;
            TouchMode = CCTouchMode.AllAtOnce;
            music = new SheetMusicView();
            music.ZOrder = 0;
            bookmarks = new BookmarksView();
            bookmarks.ZOrder = 4;
            symbols = new SymbolsView();
            symbols.ZOrder = 8;
            texts = new TextView();
            texts.ZOrder = 10;
            drawings = new DrawingsView(symbols, texts);
            drawings.ZOrder = 6;
            settings = new SettingView();
            settings.ZOrder = 10;
            setClippingMode(CCClipMode.Bounds);
            AddChild(music);
            AddChild(bookmarks);
            AddChild(drawings);
            AddChild(symbols);
            AddChild(texts);
            AddChild(settings);
        }

        public override CCSize ContentSize
        {
            get
            {
                return base.ContentSize;
            }

            // Keeps PageLocation at the origin with the new size, so crop maths after a resize
            // uses the new bounds.
            set
            {
                base.ContentSize = value;
                PageLocation = new CCRect(0, 0, value.Width, value.Height);
            }
        }

        public CCSize getSheetMusicViewSize()
        {
            return ContentSize;
        }

        /// <summary>
        /// Applies one clip mode to this layer and each child layer; turning clipping off also
        /// detaches the three crop masks.
        /// </summary>
        public void setClippingMode(CCClipMode mode)
        {
            this.ChildClippingMode = mode;
            music.ChildClippingMode = mode;
            bookmarks.ChildClippingMode = mode;
            symbols.ChildClippingMode = mode;
            texts.ChildClippingMode = mode;
            drawings.ChildClippingMode = mode;
            settings.ChildClippingMode = mode;

            if (mode == CCClipMode.None)
            {
                if (this.rect1.Parent != null)
                {
                    this.rect1.Parent.RemoveChild(this.rect1);
                }
                if (this.rect2.Parent != null)
                {
                    this.rect2.Parent.RemoveChild(this.rect2);
                }
                if (this.rect3.Parent != null)
                {
                    this.rect3.Parent.RemoveChild(this.rect3);
                }
            }
        }

        /// <summary>
        /// Chooses the background colour, resolves the virtual page, then loads each layer; vpage
        /// of -1 or less leaves the annotation page and page order at -1.
        /// </summary>
        public async Task setData(int vpage, MFile file, bool autoUpdate)
        {
            setClippingMode(CCClipMode.Bounds);
            this.Color = CCColor3B.White;
            if (DisplayMode.invertColor())
            {
                this.Color = CCColor3B.Black;
            }

            // A change between white and black means cached page images no longer match the
            // background, so they are discarded before loading.
            if (!lastColor.Equals(this.Color))
            {
                file.resetCache();
            }
            lastColor = this.Color;
            MainInterfaceScene.sharedInstance.Color = this.Color;

            int ann_page = -1;
            if (vpage > -1)
            {
                ann_page = MFile.vPageToAnnPage(file.piece_id, vpage);
            }

            long pageOrder = -1;
            if (vpage > -1)
            {
                pageOrder = MFile.vPageToPageOrder(file.piece_id, vpage);
            }

            double time0 = DrawingsView.GetCurrentMilli();
            // Symbol loading is started without waiting so the other layers load meanwhile; it is
            // awaited below before settings are loaded.
            Task sym = symbols.setData(file, ann_page);
            double time1 = DrawingsView.GetCurrentMilli();
            texts.setData(file.piece_id, ann_page);
            bookmarks.setData(file.piece_id, ann_page,pageOrder);
            double time2 = DrawingsView.GetCurrentMilli();
            drawings.setData(file.piece_id, ann_page, vpage);
            music.setData(file, vpage);
            double time3 = DrawingsView.GetCurrentMilli();
            await sym;
            settings.setData(file.piece_id, ann_page);
            double time4 = DrawingsView.GetCurrentMilli();
            // Prints elapsed milliseconds for each loading stage, separated by dashes.
            DebugPrinter.printToConsole("MusicPageView setData:" + (time1 - time0) + "-" + (time2 - time1) + "-" + (time3 - time2) + "-" + (time4 - time3));

            if (autoUpdate)
            {
                await update();
            }
        }

        /// <summary>
        /// Lays out and refreshes the page loaded by setData; it returns early when no page is
        /// loaded (vpage below 1) or the page has no valid size.
        /// </summary>
        public async Task update()
        {
            double time0 = DrawingsView.GetCurrentMilli();

            if (music.vpage < 1)
            {
                return;
            }
            CCSize size = music.file.getPageSizeInside(music.page, (int)PageLocation.Size.Width, (int)PageLocation.Size.Height);
            if (size.Height < 0 || size.Width < 0)
            {
                return;
            }

            double time1 = DrawingsView.GetCurrentMilli();
            int vpage = music.vpage;
            // Page orders are looked up with vpage - 1, so the virtual page here counts from 1 and
            // the stored index from 0.
            MusicReader5_DB.PageOrder order = MusicReader5_DB.PageOrder.getPageOrder(music.file.piece_id, vpage - 1, true);
            // A stored crop is used only when both width and height are positive; otherwise the
            // full page (0, 0, 1, 1) is shown.
            if (order != null && order.crop_h > 0 && order.crop_w > 0)
            {
                setCrop(new CCRect((float)order.crop_x, (float)order.crop_y, (float)order.crop_w, (float)order.crop_h));
            }
            else
            {
                setCrop(new CCRect(0, 0, 1, 1));
            }
            double time2 = DrawingsView.GetCurrentMilli();


            drawings.update();
            double time3 = DrawingsView.GetCurrentMilli();

            // Text and bookmark updates run while the score updates; touch is enabled only after
            // both finish.
            Task textView = texts.update();

            Task bkm = bookmarks.update();
            double time4 = DrawingsView.GetCurrentMilli();

            music.update();
            double time5 = DrawingsView.GetCurrentMilli();

            await textView;
            await bkm;

            TouchEnabled = true;


            double time6 = DrawingsView.GetCurrentMilli();
            DebugPrinter.printToConsole("MusicPageView Update():" + (time1 - time0) + "-" + (time2 - time1) + "-" + (time3 - time2) + "-" + (time4 - time3) + "-" + (time5 - time4) + "-" + (time6 - time5));
        }



        /// <summary>
        /// Drag handler: shifts every layer by the same offset so the overlays stay over the score.
        /// </summary>
        public void moveCrop(float dx, float dy)
        {
            float x = music.Position.X + dx;
            float y = music.Position.Y + dy;


            music.Position = new CCPoint(x, y);
            drawings.Position = new CCPoint(x, y);
            symbols.Position = new CCPoint(x, y);
            texts.Position = new CCPoint(x, y);
            bookmarks.Position = new CCPoint(x, y);
            settings.Position = new CCPoint(x, y);
        }

        /// <summary>
        /// Pinch handler: new scale = old scale + distanceDelta times the multiplier, applied only
        /// above 1 and while the score is visible. The offset keeps the pinch point fixed. Example:
        /// scale 1 to 1.2, pinch X 600, position X 0, width 1000: xdiff = 0.2 × (600 − 0 − 500) =
        /// 20, so X becomes −20.
        /// </summary>
        public void changeCrop(float distanceDelta, float PINCH_ZOOM_MULTIPLIER, CCPoint pinchCenter)
        {
            var newScale = music.Scale + distanceDelta * PINCH_ZOOM_MULTIPLIER;
            if (newScale > 1 && music.Visible)
            {
                DebugPrinter.printToConsole("Old Crop Scale:" + music.Scale);
                float resizeScale = newScale / music.Scale;
                float xdiff = (resizeScale - 1) * (pinchCenter.X - music.Position.X - music.ContentSize.Width / 2);
                float ydiff = (resizeScale - 1) * (pinchCenter.Y - music.Position.Y - music.ContentSize.Height / 2);
                float newX = music.Position.X - xdiff;
                float newY = music.Position.Y - ydiff;

                music.Scale = newScale;
                music.Position = new CCPoint(newX, newY);

                drawings.Scale = newScale;
                drawings.Position = new CCPoint(newX, newY);

                symbols.Scale = newScale;
                symbols.Position = new CCPoint(newX, newY);

                texts.Scale = newScale;
                texts.Position = new CCPoint(newX, newY);

                bookmarks.Scale = newScale;
                bookmarks.Position = new CCPoint(newX, newY);

                settings.Scale = newScale;
                settings.Position = new CCPoint(newX, newY);
                DebugPrinter.printToConsole("New Scale:" + music.Scale);
            }
        }

        /// <summary>
        /// Stores the currently visible region as the crop for the displayed page, then resets zoom
        /// and position so the next update can draw the saved crop.
        /// </summary>
        public void confirmCrop()
        {
            int page = music.vpage;
            long piece_id = music.file.piece_id;
            CCRect rect = getCurrentCrop();

            MusicReader5_DB.PageOrder order = MusicReader5_DB.PageOrder.getPageOrder(piece_id, page - 1, true);
            order.crop_x = rect.MinX;
            order.crop_y = rect.MinY;
            order.crop_w = rect.Size.Width;
            order.crop_h = rect.Size.Height;
            order.update();

            undoCrop();
        }

        public void undoCrop()
        {
            music.Scale = 1.0f;
            music.Position = new CCPoint(0, 0);
            drawings.Scale = 1.0f;
            drawings.Position = new CCPoint(0, 0);
            symbols.Scale = 1.0f;
            symbols.Position = new CCPoint(0, 0);
            texts.Scale = 1.0f;
            texts.Position = new CCPoint(0, 0);
            bookmarks.Scale = 1.0f;
            bookmarks.Position = new CCPoint(0, 0);
            settings.Scale = 1.0f;
            settings.Position = new CCPoint(0, 0);
        }


        /// <summary>
        /// Takes a crop in page fractions (0 to 1) whose Y is measured from the top; yp flips it to
        /// measure from the bottom, as Cocos2D positions do. Example: y 0.2, height 0.4 gives yp
        /// 0.4.
        /// </summary>
        public void setCrop(CCRect rect)
        {
            if (rect.Size.Height == 0 || rect.Size.Width == 0)
                return;

            float wp = rect.Size.Width;
            float hp = rect.Size.Height;
            float xp = rect.Origin.X;
            float yp = 1 - rect.Origin.Y - rect.Size.Height;

            //Fit as much as possible, to the size of the CCLayer
            CCSize size = music.file.getPageSizeInside(music.page, (int)(PageLocation.Size.Width / wp), (int)(PageLocation.Size.Height / hp));
            if (size.Width == 0 || size.Height == 0)
                return;

            // Size on screen of the cropped part alone.
            CCSize temp = new CCSize(size.Width * wp, size.Height * hp);

            //Determine where the croped rectangle can be centered
            bool fitWidth = temp.Width / temp.Height < PageLocation.Size.Width / PageLocation.Size.Height;

            CCPoint location = new CCPoint();

            if (fitWidth)
            {
                location.X = (PageLocation.Size.Width - wp * size.Width) / 2 - xp * size.Width;
                // The crop's bottom edge sits at the view's bottom.
                location.Y = -yp * size.Height;
            }
            else
            {
                // Crop fills the width: its left edge goes to X 0, and Y puts the crop's top edge
                // on the view's top edge.
                location.X = -xp * size.Width;
                float hh1 = size.Height - PageLocation.Size.Height;
                float hh2 = size.Height * (1 - hp - yp);
                location.Y = hh2 - hh1;
            }

            //How to align the score crop, given the size of the score crop and the limits of the song view
            int buffer = Math.Min((int)(ContentSize.Width - temp.Width), (int)(temp.Width / 15));
            // Left or right alignment only moves the crop if centring left a gap on that side.
            if (align == align_left && location.X > 0)
            {
                location.X = -size.Width * xp + buffer;
            }
            else if (align == align_right && location.X + temp.Width < PageLocation.Size.Width)
            {
                location.X = PageLocation.Size.Width
                        - size.Width + size.Width * (1 - wp - xp) - buffer;
            }

            //Crop the SheetMusicView
            float x = PageLocation.Origin.X + location.X;
            float y = PageLocation.Origin.Y + location.Y;
            CCPoint position = new CCPoint(x, y);

            music.Position = position;
            music.ContentSize = size;

            //Sync all other views with the SheetMusicView
            drawings.Position = position;
            drawings.ContentSize = size;
            symbols.Position = position;
            symbols.ContentSize = size;
            bookmarks.Position = position;
            bookmarks.ContentSize = size;
            texts.Position = position;
            texts.ContentSize = size;
            settings.Position = position;
            settings.ContentSize = size;

            // Detaching first lets the masks be added again on every call without being parented
            // twice.
            if (rect1.Parent != null)
            {
                rect1.Parent.RemoveChild(rect1);
            }
            if (rect2.Parent != null)
            {
                rect2.Parent.RemoveChild(rect2);
            }
            if (rect3.Parent != null)
            {
                rect3.Parent.RemoveChild(rect3);
            }

            rect1.ZOrder = 25;
            rect2.ZOrder = 25;
            rect3.ZOrder = 25;

            // Masks use the page background colour, black when colour inversion is set to 1, so
            // the covered areas blend in.
            CCColor3B color = CCColor3B.White;
            if (MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.display_invert_colors_int, 0) == 1)
            {
                color = CCColor3B.Black;
            }

            rect1.Color = color;
            rect2.Color = color;
            rect3.Color = color;
            rect1.Opacity = 255;
            rect2.Opacity = 255;
            rect3.Opacity = 255;
            // x1 and x2 are the crop's left and right edges on screen; rect1 covers from 0 to x1
            // and rect2 from x2 to the view's right edge.
            float x1 = location.X + xp * music.ContentSizeInPixels.Width;
            float x2 = x1 + wp * music.ContentSizeInPixels.Width;


            rect1.Position = new CCPoint(0, 0);
            rect1.ContentSize = new CCSize(x1, PageLocation.Size.Height);
            rect1.Visible = true;
            rect2.Position = new CCPoint(x2, 0);
            rect2.ContentSize = new CCSize(PageLocation.Size.Width - x2, PageLocation.Size.Height);
            rect2.Visible = true;
            AddChild(rect1);
            AddChild(rect2);

            // y1 is the crop's bottom edge; rect3 covers everything below it and is three view
            // widths wide, starting one width to the left.
            float y1 = location.Y + yp * music.ContentSizeInPixels.Height + PageLocation.Origin.Y;
            rect3.Position = new CCPoint(-PageLocation.Size.Width, 0);
            rect3.ContentSize = new CCSize(PageLocation.Size.Width * 3, y1);
            rect3.Visible = true;
            AddChild(rect3);


        }

        /// <summary>
        /// Turns the score's on-screen box into page fractions with Y from the top, matching
        /// setCrop. Example: 1000×800 view, box (−200, −100, 2000, 1600) gives (0.1, 0.4375, 0.5,
        /// 0.5).
        /// </summary>
        public CCRect getCurrentCrop()
        {
            float w = music.BoundingBox.Size.Width;
            float h = music.BoundingBox.Size.Height;
            float x = music.BoundingBox.Origin.X;
            float y = music.BoundingBox.Origin.Y;


            //Clip the Bounding Box of SheetMusicView from the bounding box of the 'songControllerLayer'
            CCRect songRect = new CCRect(0, 0, PageLocation.Size.Width, PageLocation.Size.Height);
            CCRect currRect = new CCRect(x, y, w, h);
            CCSize intRect = songRect.Intersection(currRect).Size;

            //Determine the component of the width and height that got clipped
            float xnew = 0; if (x < 0) xnew = (float)Math.Abs(x) / currRect.Size.Width;
            // Part of the page height cut off above the view: box top minus the visible bottom
            // minus the visible height, as a fraction of the box height.
            float ynew = (float)Math.Abs(h + y - Math.Max(y, 0f) - intRect.Height) / currRect.Size.Height;

            //Determine the scale of the width and height that did not get clipped
            float wnew = intRect.Width / currRect.Size.Width;
            float hnew = intRect.Height / currRect.Size.Height;

            //Return a CCRect with that size
            return new CCRect(xnew, ynew, wnew, hnew);
        }

        public int getDisplayedPage()
        {
            return music.page;
        }
        public int getVirtualPage()
        {
            return music.vpage;
        }

        public MFile getDisplayedFile()
        {
            return music.file;
        }

        public bool followBookmarkLink(CCTouch t)
        {
            return bookmarks.followBookmarkLink(t);
        }

        /// <summary>
        /// Clears the content layers; settings and the crop masks are not touched here.
        /// </summary>
        public void clear()
        {
            music.clear();
            drawings.clear();
            symbols.clear();
            bookmarks.clear();
            texts.clear();
        }
    }
}

/*
 * Turns 1-based virtual page numbers, resolved through PageOrder rows, into cropped RGBA page
 * images and sprites for display, on top of subclasses that supply the real page count, page
 * sizes, raw pixels and disposal. preparePage looks up the real page and crop rectangle, fits the
 * request to the page's aspect ratio, and hands off to generatePageContents. That method renders
 * the page, makes everything outside the crop rectangle transparent and stores the result in a
 * cache indexed by virtual page. preparePages keeps that cache to a window around the current
 * page. Page generation and Dispose share one static lock, and finishConstuctor must run after a
 * subclass has loaded its file because sizing the cache asks for the page count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Android.Graphics;
using System.Threading;
using Android.Hardware.Lights;
using PdfSharp.Drawing;
using Java.Nio;
using System.Diagnostics;
using System.Linq;
using MusicReader5_DB;
using Cocos2D;
using Microsoft.Xna.Framework.Graphics;
using MusicReader5;

namespace MusicReader5
{
    /// <summary>
    /// Universal Sheet Music File - For all File Formats containing SheetMusic (PDF, JPEG, PNGs and BMPs)
    /// </summary>
    public abstract class MFile
    {
        /// <summary>
        /// Static, so one lock is shared by every MFile instance: generatePageContents and Dispose
        /// never run at the same time, even for different files.
        /// </summary>
        static object prepareLock = new object();//prepareLock - it should be easier to manage load/ unload from one class

        /// <summary>
        /// Indexed by virtual page minus one; a null slot means that page is not prepared.
        /// checkCache keeps its length equal to getNumberOfPages.
        /// </summary>
        PageContent[] pageCache;

        /// <summary>
        /// Annotation images of this piece for all pages; setting it to null forces a fresh load on
        /// the next checkAnnImageCache.
        /// </summary>
        AnnImage[] annImageCache;

        /// <summary>
        /// When true, getPageSize, getPageContent and getPageSizeInside send every request to real
        /// page 1 of whatever replacement document the subclass loaded.
        /// </summary>
        public bool hasErrorLoading = false;//- Inherited Classes should use this when they hit an error //Keep in mind that this value should only be set from within MFile

        /// <summary>
        /// Holds the playlist placeholder id until finishConstuctor assigns the real one.
        /// </summary>
        public long piece_id = PlayListManager.insidePlaylistDummyId;//of my root current piece
        protected string loadedFilePath;//of my root current piece

        /// <summary>Rotates a page of the backing file by the given angle.</summary>
        public abstract bool rotatePage(int real_page, int rotation);
        /// <summary>Append local PDF or image to this piece. A local path is expected.</summary>
        public abstract bool appendFile(string file);
        /// <summary>Replace local PDF or image to this piece. A local path is expected.</summary>
        public abstract bool replacePage(string file, int source_page,int target_page);
        /// <summary>Reloads backing file. Done when replacing Pages.</summary>
        public abstract void reloadFile();


        protected abstract int getNumberOfRealPagesImpl();

        /// <summary>Returns the size of the Original file.</summary>
        protected abstract CCSize getPageSizeImpl(int real_page);

        /// <summary>use when Page Size is unknown, to resize if needed to required size. Contend is in RGBA format. </summary>
        protected abstract byte[] getPageContentImpl(int real_page, int width, int height, bool speed_optimized);

        /// <summary>
        /// Invoked only through Dispose, which holds prepareLock while it runs.
        /// </summary>
        protected abstract void DisposeImpl();

        public static readonly long dummy_piece_id = 1426096954380794L;

        protected MFile()
        {

        }

        /// <summary>
        /// Must be called at the end of a subclass constructor, after its document is loaded:
        /// resetCache sizes pageCache from getNumberOfPages, which can fall back to
        /// getNumberOfRealPagesImpl.
        /// </summary>
        public void finishConstuctor(long piece_id, string file)
        {
            this.piece_id = piece_id;
            this.loadedFilePath = file;
            resetCache();
        }

        public string getLoadedFilePath()
        {
            return this.loadedFilePath;
        }

		/// <summary>Crucial Method for PageDisplay. Skin - for editing. </summary> 
		public PageContent getPage(int vpage, int width, int height, bool cache, bool enlargeForCrop)
        {
            DebugPrinter.printToConsole("GET PAGE::" + vpage);
            PageContent pageContent = preparePage(vpage, width, height, cache, enlargeForCrop);
            if (pageContent == null)
            {
                return null;
            }
            // Without caching, the slot is cleared so the cache no longer holds the returned
            // content; the old instance is not disposed here.
            if (!cache)
            {
                pageCache[vpage - 1] = null;
            }
            else
            {
                // Reading the property builds the texture and sprite now rather than on first
                // display.
                CCSprite pageSprite = pageContent.pageSprite;
			}
            return pageContent;
        }

		private void checkAnnImageCache()
		{
			List<AnnImage> returnList = AnnImage.getCurrentImages(this.piece_id);
			// The array is rebuilt only when it is null or the number of current images for the
			// piece differs from its length.
			if (this.annImageCache == null || returnList.Count != this.annImageCache.Length)
			{
				this.annImageCache = returnList.ToArray();
			}
		}

		public List<AnnImage> getAnnImages(int page)
		{
			checkAnnImageCache();
			List<AnnImage> annImageList = new List<AnnImage>();
			for (int i = 0; i < this.annImageCache.Length; i++)
			{
				if (this.annImageCache[i].page == page)
				{
					annImageList.Add(this.annImageCache[i]);
				}
			}
			return annImageList;
		}

		/// <summary>Crucial Method for PageDisplay. Prepares Pages to be delivered to DisplayView. </summary>
		/// <returns>PageContent of given page: inlcudes Sprite and Symbol Annotations</returns>
		public PageContent preparePage(int vpage, int width, int height, bool cache, bool enlargeForCrop)
        {

            double start = DrawingsView.GetCurrentMilli();
            // Runs first: if the page count changed since the cache was sized, every cached page
            // is disposed and the array is rebuilt before vpage is used as an index.
            checkCache();


            // Virtual pages below 1 or past the page count, including 0, give null.
            if (vpage < 1 || vpage > getNumberOfPages())
                return null;
            int page = vpage;
            PageOrder po = null;
            // Both lookups run on the database scheduler while this thread waits. page maps the
            // 1-based virtual page to a real page, and po carries the crop rectangle as fractions
            // of the page.
            DatabaseActionScheduler.instance().performActionAndWait(delegate ()
            {
                //NEED to be run on own Thread 
                page = vPageToPage(vpage);
                po = PageOrder.getPageOrder(piece_id, vpage - 1, true);
            });

            // Enlarges the render so the cropped part alone fills the request: a width of 800 with
            // crop_w 0.5 becomes 1600.
            if (enlargeForCrop)
            {
                width = (int)(width / po.crop_w);
                height = (int)(height / po.crop_h);
            }
            // Fits the page's aspect ratio inside the possibly enlarged box; the fitted size is
            // what gets rendered and compared against the cache.
            CCSize pageSize = getPageSizeInside(page, width, height);
            width = (int)pageSize.Width;
            height = (int)pageSize.Height;

            double postCacheCheck = DrawingsView.GetCurrentMilli();
            // Starts texture loading for annotations on the real page being prepared; this happens
            // only when the page will be cached.
            if (cache)
            {
                this.checkAnnImageCache();
                for (int i = 0; i < annImageCache.Length; i++)
                {
                    if (annImageCache[i].page == page)
                    {
                        annImageCache[i].prepareTextureAsync();
                    }
                }
            }

            double postAnnCache = DrawingsView.GetCurrentMilli();
			var pc = this.generatePageContents(page, vpage, width, height, cache, po);

            double end = DrawingsView.GetCurrentMilli();


            // The logged total equals render time plus annotation step plus cache and size step.
            DebugPrinter.printToConsole("preparePage timing:"
                + (end - start) + "="
                + (end - postAnnCache) + "+"
                + (postAnnCache - postCacheCheck) + "+"
                + (postCacheCheck - start));

            return pc;
        }

        private PageContent generatePageContents(int page, int vpage, int width, int height, bool cache, PageOrder po) {
            // The lock covers the reuse check, the render and the cache write together, so Dispose
            // cannot close the document while a page is being rendered.
            lock (prepareLock) //- it should be easier to manage load/ unload from one class
            {


                PageContent pageContent = pageCache[vpage - 1];

				if (pageContent != null)
				{
					// Cached content is reused when its scaled height or width is within 1% of the
					// request: a cached height of 1000 at scale 1 against a requested 1005 gives
					// 0.995, so it is kept.
					double pageScale1 = (double)pageContent.height * (double)pageContent.scale / (double)height;
					double pageScale2 = (double)pageContent.width * (double)pageContent.scale / (double)width;
					if ((0.99 < pageScale1 && pageScale1 < 1.01) || (0.99 < pageScale2 && pageScale2 < 1.01))
					{
						DrawingsView.GetCurrentMilli();
						return pageContent;
					}
				}
				if (pageContent != null)
				{
                    var sHeight = pageContent.height * pageContent.scale;
                    var sWidth = pageContent.width * pageContent.scale;
                    DebugPrinter.printToConsole("Wrong Size:" + sHeight + " == " + height + " && " + sWidth + " == " + width);
				}
				if (cache)
				{
					// Disposes the stale cached page before the new one takes its slot.
					this.unpreparePage(vpage);
				}
				DebugPrinter.printToConsole("Prep Page:" + vpage);
				pageContent = new PageContent();

                pageContent.width = width; 
                pageContent.height = height;
                pageContent.scale = 1f;

                pageContent.content = this.getPageContent(page, width, height, false);//RGBA

                // Crop fractions become pixel bounds: crop_y 0.1, crop_h 0.8 and height 1000 give
                // rows 100 to 900. Rows 0 to 99 and 901 to 999 become transparent, and row 900 is
                // kept because the test is strictly greater.
                int start_y = (int)(po.crop_y * height);
                int end_y = (int)((po.crop_y + po.crop_h) * height);
                int start_x = (int)(po.crop_x * width);
                int end_x = (int)((po.crop_x + po.crop_w) * width);

                int offset_alpha = 3;
                int number_rgba = 4;

                for (int y = 0; y < height; y++)
                {
                    int height_step = y * width;

                    bool crop_y = y < start_y || y > end_y;

                    for (int x = 0; x < width; x++)
                    {
                        if (crop_y || x < start_x || x > end_x)
                        {
                            // Four bytes per pixel with alpha last: pixel (x, y) has its alpha at
                            // (y*width + x)*4 + 3. Only alpha is cleared, so the colour values
                            // stay.
                            pageContent.content[(height_step+ x) * number_rgba + offset_alpha] = 0;
                        }
                    }

                }

                if (cache)
				{
                    // Only cached content is disposed later by resetCache or unpreparePage;
                    // uncached content belongs to the caller.
                    pageCache[vpage - 1] = pageContent;
				}

                return pageContent;

			}
		}

		public void checkCache()
		{
			// A changed page count, for example after PageOrder rows are added, invalidates every
			// virtual page index, so the whole cache is rebuilt.
			if (this.pageCache.Length != this.getNumberOfPages())
			{
				this.resetCache();
			}
		}

		//This method clears the Page Cache - this should be called whenever the PlayList order changes, a vpage index is no longer valid. 
		//Besides it releases memory in form of :-) . 
		public void resetCache(bool pages, bool symbols)
		{
			if (pages)
			{
				if (pageCache != null)
				{
					for (int i = 0; i < this.pageCache.Length; i++)
					{
						if (this.pageCache[i] != null)
						{
							this.pageCache[i].Dispose();
						}
					}
				}
				// The new array is sized from the current page count, so any earlier vpage index
				// is no longer valid.
				this.pageCache = new PageContent[this.getNumberOfPages()];
			}
			if(symbols)
			{
				// The annotation list is only dropped here; checkAnnImageCache reloads it on
				// demand.
				this.annImageCache = null;
			}
		}

		public void resetCache()
		{
			this.resetCache(true, true);
		}


		public CCSize getPageSizeInside(int real_page, int width, int height)
        {
            return getPageSizeInside(real_page, width, height, null);
        }


		public CCSize getPageSizeInside(int real_page, int width, int height, PageOrder po)
        {


            if (this.hasErrorLoading)
            {
                real_page = 1;
            }
            CCSize oSize = this.getPageSize(real_page);
            float oHeight = (float)oSize.Height;
            float oWidth = (float)oSize.Width;
            // With a PageOrder, only the aspect ratio of the cropped part counts; the zero check
            // below still tests the full page size.
            if (!(po is null))
            {
                oWidth = (float)(oSize.Width * po.crop_w);
                oHeight = (float)(oSize.Height * po.crop_h);
            }
            if (oSize.Width <= 0f || oSize.Height <= 0f)
            {
                return new CCSize(0f, 0f);
            }

            int hToBe = height;
            int wToBe = width;
            int whToBe = (int)(oWidth * (float)hToBe / oHeight);
            int hwToBe = (int)(oHeight * (float)wToBe / oWidth);
            // The size is recomputed only when the request differs from the page ratio by more
            // than 2 pixels. It first tries the full requested height, then the full width if that
            // is too wide. A 600x800 page in 1000x1000 gives 750x1000, and an 800x600 page gives
            // 1000x750.
            if (Math.Abs(wToBe - whToBe) > 2 || Math.Abs(hToBe - hwToBe) > 2)
            {
                wToBe = (int)(oWidth * (float)hToBe / oHeight);
                if (wToBe > width)
                {
                    wToBe = width;
                    hToBe = (int)(oHeight * (float)wToBe / oWidth);
                }
            }
            // Snaps one-pixel rounding differences back to the requested size.
            if (Math.Abs(width - wToBe) == 1)
            {
                wToBe = width;
            }
            if (Math.Abs(height - hToBe) == 1)
            {
                hToBe = height;
            }
            return new CCSize((float)wToBe, (float)hToBe);
        }

        public void unpreparePage(int vpage)
        {
            // Returns when there is no cache or when vpage lies past its end.
            if (this.pageCache == null || vpage > this.pageCache.Length)
            {
                return;
            }
            if (pageCache[vpage - 1] != null)
            {
                pageCache[vpage - 1].Dispose();
            }
            pageCache[vpage - 1] = null;
        }

        /// <summary>
        /// Keeps cached pages from vpage-step to vpage+2*step-1 and releases the rest: vpage 5 with
        /// step 2 keeps pages 3 to 8. Cancellation is checked between the phases and before each
        /// page.
        /// </summary>
        public void preparePages(int vpage, int step, int width, int height, CancellationToken cancelled, Action callback)
        {
            if (DisplayMode.isCancelled(cancelled))
            {
                return;
            }
            var starttime = DrawingsView.GetCurrentMilli();
            DebugPrinter.printToConsole(starttime + "-Start Prepare Pages");
            int pageCount = this.getNumberOfPages();
            DisplayMode dm = DisplayMode.currentMode();
            for (int i = 1; i <= pageCount; i++)
            {
                if (i < vpage - step || vpage + step + (step - 1) < i)
                {
                    // Pages that the current display mode still shows keep their cache, even
                    // outside the window.
                    if (!dm.isDisplayed(this.piece_id, i))
                    {
                        this.unpreparePage(i);
                    }
                }
            }
            if (DisplayMode.isCancelled(cancelled))
            {
                return;
            }
            for (int j = 1; j <= pageCount; j++)
            {
                if (vpage - step <= j && j <= vpage + step + (step - 1))
                {
                    if (DisplayMode.isCancelled(cancelled))
                    {
                        return;
                    }
                    // Both cache and enlargeForCrop are true, so every page in the window is
                    // cached at its crop-enlarged size.
                    this.preparePage(j, width, height, true, true);
                }
            }
            if (DisplayMode.isCancelled(cancelled))
            {
                return;
            }
            var generationEndTime = DrawingsView.GetCurrentMilli();
            DebugPrinter.printToConsole(generationEndTime + "-End Prepare Pages1");
            // Runs only if every page in the window was prepared without cancellation.
            if (callback != null)
            {
                callback();
            }
            var callbackEndTime = DrawingsView.GetCurrentMilli();
            DebugPrinter.printToConsole(callbackEndTime + "-End Prepare Pages2");
            DebugPrinter.printToConsole("Prepare Pages Timing:" + (callbackEndTime - starttime) + "=" + (generationEndTime - starttime) + "+" + (callbackEndTime - generationEndTime));
        }

        public int vPageToPage(int vpage)
        {

            return vPageToPage(this.piece_id, vpage);
        }

        public static int vPageToPage(long piece_id, int vpage)
        {
            // PageOrder positions are 0-based while virtual pages are 1-based.
            int l = vpage - 1;
            return PageOrder.getPageOrder_Page(piece_id, l, true);
        }
        public static int vPageToAnnPage(long piece_id, int vpage)
        {
            int l = vpage - 1;
            return PageOrder.getPageOrder_AnnPage(piece_id, l, true);
        }
        public static long vPageToPageOrder(long piece_id, int vpage)
        {
            int l = vpage - 1;
            return PageOrder.getPageOrder(piece_id, l, true).id;
        }

        public int getNumberOfPages()
        {
            int l = PageOrder.getPageOrderCount(this.piece_id, true);
            // With no PageOrder rows for the piece, virtual pages are the real pages of the file.
            if (l == 0)
            {
                return this.getNumberOfRealPages();
            }
            return l;
        }

        public int getNumberOfRealPages()
        {
            return this.getNumberOfRealPagesImpl();
        }

        public CCSize getPageSize(int real_page)
        {
            if (this.hasErrorLoading)
            {
                real_page = 1;
            }
            return this.getPageSizeImpl(real_page);
        }

        /// <summary> 
        /// Returns RGBA content</summary> 
        public byte[] getPageContent(int real_page, int width, int height, bool speed_optimized)
        {
            if (this.hasErrorLoading)
            {
                real_page = 1;
            }
            return this.getPageContentImpl(real_page, width, height, speed_optimized);
        }

        public void Dispose()
        {
            // Takes the same lock as page generation, so the subclass cannot release its document
            // during a render.
            lock (MFile.prepareLock)
            {
                this.DisposeImpl();
            }
        }

        protected void changeLastChangeDateToNow(long piece_id)
        {
            // Marks the first sheet-music file of the piece as changed now, in UTC; nothing
            // happens when the piece has no such file.
            List<PieceFile> lp = DatabaseAccess.database.Get<Piece>(piece_id).getFiles(PieceFile.type_sheetmusic);
            if (lp.Count > 0)
            {
                FileRecord f = lp[0].getFile();
                f.lastupdate = DateTime.Now.ToUniversalTime();
                f.update();
            }
        }
    }

    /// <summary>
    /// Holds one page's RGBA pixels together with the texture and sprite built from them; width,
    /// height and scale describe the pixel grid and the sprite scaling.
    /// </summary>
    public class PageContent
    {
        //data for image-requests
        public byte[] content {
			get
			{
                return this.content_;
			}
			// Assigning first calls Dispose, which drops the old pixels, sprite and texture. With
			// colour inversion on, the given array itself is inverted and kept. Exceptions are
			// logged, not thrown.
			set
			{
				try
				{
					this.Dispose();
					if (DisplayMode.invertColor())
					{
						this.content_ = this.invertColors(value);
					}
					else
					{
						this.content_ = value;
                    }
				}
				catch (Exception exc)
				{
                    DebugPrinter.printToConsole("PageContent-Content:" + exc.Message);
				}
			}
		}

        private byte[] content_;
        //int-repr of the sheet-music: rgba

        private byte[] invertColors(byte[] pixel_data)
        {
			
			// Works in place: pixel bytes 10,200,255,128 become 245,55,0,128.
			int numBytes = pixel_data.Length;

			for(int i = 0; i < numBytes; i++)
			{
                //every 4th byte is alpha and stays untouched
                if (i % 4 != 3)
                {
                    pixel_data[i] = (byte)(255 - pixel_data[i]);
				}
            }

            return pixel_data;
        }

        public CCSprite pageSprite { 
            get
            {
                // The getter builds the sprite lazily. A zero width or height returns null, and a
                // sprite whose texture is broken is detached from its parent and rebuilt from
                // content.
                if ((width)*(height) == 0)
                {
                    DebugPrinter.printToConsole("ERROR: PageSprite size is 0");
                    return null;
				}
                var isDirty = this.hasBrokenPageSprite();
                if (isDirty)
                {
                    DebugPrinter.printToConsole("IS DIRTY PAGE SPRITE - MFILE");
                }
                if (isDirty && pageSprite_.Parent != null)
                {
                    //only one parent is allowed at a time
                    pageSprite_.Parent.RemoveChild(pageSprite_);
                }
				if ((this.pageSprite_ == null || isDirty) && this.content != null)
				{
                    // Used only for logging; RGBA content gives 4.
                    var bytesPerPixel = content.Length / (width * height);
                    DebugPrinter.printToConsole("Bytes per pixel:" + content.Length + "/ (" + width + "*" + height + ") =" + bytesPerPixel);
                    bool success = false;
                    int step = 0;
                    // Retries texture creation; the counter stops the loop after six attempts even
                    // if none of them succeeded.
                    while (!success)
					{
                        if (texture_ != null && !texture_.IsDisposed)
                        {
                            texture_.Dispose();
                        }
                        texture_ = new CCTexture2D();
                        if (content == null)
                        {
                            success = texture_.Init(width, height);
						}
                        else
                        {
                            SurfaceFormat surfaceformat = SurfaceFormat.Color;
                            // The Color surface format uses four bytes per pixel, so content must
                            // hold width*height*4 bytes for SetData.
                            var t = new Microsoft.Xna.Framework.Graphics.Texture2D(CCDrawManager.GraphicsDevice, width, height, false, surfaceformat);
                            t.SetData(content);
					        
                            success = texture_.InitWithTexture(t);
                        }
                        step++;
                        if (step > 5)
                        {
                            break;
                        }
					}
					// A new sprite is made on each rebuild, and scale is copied at this moment.
					this.pageSprite_ = new CCSprite();
					this.pageSprite_.Scale = scale;
					this.pageSprite_.InitWithTexture(this.texture_);
				}
				return this.pageSprite_;
            }
        } 
        
        public bool hasBrokenPageSprite()
        {
			// True when a sprite exists but its texture or the underlying XNA texture is missing,
			// undefined or disposed.
			return this.pageSprite_ != null && (this.pageSprite_.Texture == null || !this.pageSprite_.Texture.IsTextureDefined || this.pageSprite_.Texture.IsDisposed || this.pageSprite_.Texture.XNATexture == null || this.pageSprite_.Texture.XNATexture.IsDisposed);
        }

        public bool isDirtyPageSprite()
        {
			// Applies the same test as hasBrokenPageSprite.
			return this.pageSprite_ != null && (this.pageSprite_.Texture == null || !this.pageSprite_.Texture.IsTextureDefined || this.pageSprite_.Texture.IsDisposed || this.pageSprite_.Texture.XNATexture == null || this.pageSprite_.Texture.XNATexture.IsDisposed);
        }

        public int height { get; set; }

        public int width { get; set; }


        public float scale { get; set; }

        private CCSprite pageSprite_;

        CCTexture2D texture_;

        public void Dispose()
        {
            // Leaves width, height and scale as they are, so setting content again can rebuild the
            // sprite at the same size. Errors are logged, not thrown.
            try
            {
				this.content_ = null;
                if (this.pageSprite_ != null)
                {
					if (this.pageSprite_.Texture != null)
					{
						this.pageSprite_.Texture.Dispose();
						this.pageSprite_.Texture = null;
					}
                    this.pageSprite_.Cleanup();
                    this.pageSprite_ = null;
                }


                if (this.texture_ != null)
				{
					this.texture_.Dispose();
					this.texture_ = null;
				}
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("PageContent:" + e.Message + e.StackTrace);
            }
        }
    }
}

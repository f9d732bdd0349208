/*
 * Loads a piece's PDF from the document folder into memory and gives MFile page counts, page sizes
 * and RGBA renders. When the file is missing, empty or unreadable, it falls back to a bundled
 * error PDF. Every use of the open Document inside a lock is guarded by one static lock shared by
 * all instances. The edit methods rotate, append or replace pages with PdfSharp: they write a _new
 * file, keep a first-time _original backup, move the new file over the original, update the file
 * record and reload. On any exception they restore through returnToBackup and return false.
 */
using Android.Graphics;
using Com.Lormevik.Pdf;
using MusicReader5_DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft;
using Cocos2D;
using System.Net.Http;
using Android.Util;
using Java.Nio;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System.Linq.Expressions;


namespace MusicReader5
{
    public class PDF_MFile : MFile
    {
        public PDF_MFile(string file, long piece_id)
        {
            // The placeholder id always gets the bundled start PDF instead of a file.
            if (piece_id == MFile.dummy_piece_id)
            {
                file = null;
            }
            Stream stream = null;
            if (file == null)
            {
                this.loadDummy();
            }
            else
            {
                // file is relative to the root document folder and is kept relative in
                // loadedFilePath.
                string str = System.IO.Path.Combine(FolderConfig.getRootDocumentFolder(), file);
                if (File.Exists(str))
                {
                    stream = File.Open(str, FileMode.Open, FileAccess.Read);
                }
                if (stream != null)
                {
                    this.loadStream(stream, str);
                }
				else
				{
                    DebugPrinter.printToConsole("Couldn't find file. - " + str);
                    // A missing file also stamps its record as changed before the error PDF is
                    // loaded.
                    changeLastChangeDateToNow(piece_id);
					this.loadError(str);
				}
            }
            // Reached without a file only for the placeholder, so the piece is tied to the
            // placeholder id.
            if (file == null)
            {
                piece_id = MFile.dummy_piece_id;
            }
            this.finishConstuctor(piece_id, file);
        }

        bool loadStream(Stream stream, string path)
        {
			// Buffers the whole source so the file or asset stream can be closed at once and its
			// bytes handed to OpenMem.
			var memoryStream = new MemoryStream();
			stream.CopyTo(memoryStream);
            memoryStream.Position = 0;

			stream.Dispose();
			stream = memoryStream;  
			
			if (stream.Length == 0L)
			{
                DebugPrinter.printToConsole("Stream No Data");
				// An empty source switches to the error PDF; path is kept only for logging.
				this.loadError(path);
                DebugPrinter.printToConsole("PDF File - Empty or Corrupt File - " + path);
                return false;
			}
            DebugPrinter.printToConsole("Load Stream - Stream Data Available");
            try
            {
                d = new Document(); //from Document.cs in LormevikPDFCore

                // ToArray holds exactly the data; OpenMem returns 0 on success and any
                // other value is an error code.
                int errorCode = d.OpenMem(memoryStream.ToArray(), null);
                if (errorCode == 0)
                {
                    DebugPrinter.printToConsole("Load Stream - PDF Pages Count:" + d.PageCount);
                    return true;
                }
                DebugPrinter.printToConsole("PDF File - Load Error Number: " + errorCode + " - " + path);
                this.loadError(path);
                return false;
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole("PDF File - " + ex.Message + " - " + ex.StackTrace + " - " + path);
                this.loadError(path);
                return false;
            }
        }

        private void loadDummy()
        {
            global::Android.Content.Res.AssetManager assets = Microsoft.Xna.Framework.Game.Activity.Assets;
            Stream stream = assets.Open(FolderConfig.getStartPDF());
            this.loadStream(stream, "Dummy.pdf");
        }
        private void loadError(string originalPDF)
        {
            // Sets the error flag first, so MFile sends later page requests to page 1, then opens
            // the bundled error PDF.
            this.hasErrorLoading = true;
            global::Android.Content.Res.AssetManager assets = Microsoft.Xna.Framework.Game.Activity.Assets;
            Stream stream = assets.Open(FolderConfig.getErrorPDF());
            this.loadStream(stream, originalPDF);
        }

        protected override byte[] getPageContentImpl(int real_page, int width, int height, bool speed_optimized)
        {
			DebugPrinter.printToConsole("Get Content with Size:" + width + "x" + height);

			var retArray = new byte[0];

			// The lock is static, so renders of different files never run in parallel.
			lock (PDF_MFile.pdfRenderLock) //critical part - do not allow parallel rendering
			{
				//size big enough to acommodate a window with given size
				CCSize fullSize = this.getPageSizeInside(real_page, width, height);
				int new_w = (int)fullSize.Width;
				int new_h = (int)fullSize.Height;

                float page_height = this.getPageSize(real_page).Height;
				// Scale is relative to the crop-box height from getPageSize: a page 792 points
				// high fitted to 1584 pixels gives 2.
				float scale = (float)(new_h / page_height);

 				DebugPrinter.printToConsole("Resulting Size:" + new_w + "x" + new_h + " Scale:" + scale + "pageHeight:" + page_height);
                Com.Lormevik.Pdf.Matrix mat = new Com.Lormevik.Pdf.Matrix(scale, -scale, 0f, scale * d.GetPageHeight(real_page - 1));
                Com.Lormevik.Pdf.Page p = d.GetPage(real_page - 1);

                long i_start = MusicReader5_DB.DatabaseAccess.currentTimeMillis();

                // The whole page is rendered at that scale, at least as large as the fitted size,
                // onto a white background so transparent areas come out white.
                int render_width = (int)Math.Ceiling((double)(scale * d.GetPageWidth(real_page - 1)));
				int render_height = (int)Math.Ceiling((double)(scale * d.GetPageHeight(real_page - 1)));
                if (render_width < new_w)
				{
					render_width = new_w;
				}
                if (render_height < new_h)
				{
					render_height = new_h;
				}
                var baseBitmap = Bitmap.CreateBitmap(render_width, render_height, Bitmap.Config.Argb8888);
                var baseCanvas = new Canvas(baseBitmap);

                var basePaint = new Paint();
                basePaint.Color = Color.White;
                basePaint.SetStyle(Paint.Style.Fill);
                baseCanvas.DrawRect(new Rect(0, 0, render_width, render_height), basePaint);

				p.RenderToBmp(baseBitmap, mat);
                float[] f = p.GetCropBox();

				// The crop-box origin in pixels becomes the copy offset: a crop box starting at
				// 36,36 with scale 2 copies from 72,72. The copy size is limited by both the
				// rendered area left and the requested size.
				int x1 = Math.Max(0,(int)Math.Floor((double)(f[0] * scale)));
				int y1 = Math.Max(0,(int)Math.Floor((double)(f[1] * scale)));

                new_w = Math.Min(render_width - x1, width);
				new_h = Math.Min(render_height - y1, height);

				var newBitmap = Bitmap.CreateBitmap(baseBitmap, x1, y1, new_w, new_h);
                baseBitmap.Dispose();

				var byteCount = newBitmap.ByteCount;
				var jbuffer = ByteBuffer.AllocateDirect(byteCount);

				// CopyPixelsToBuffer writes ARGB_8888 pixels as R,G,B,A bytes, the order that
				// MFile's crop masking and texture upload expect.
				newBitmap.CopyPixelsToBuffer(jbuffer);

				IntPtr pixels = jbuffer.GetDirectBufferAddress();

				retArray = new byte[byteCount];
				Marshal.Copy(pixels, retArray, 0, byteCount);
                jbuffer.Dispose();
				newBitmap.Dispose();

                p.Dispose();
				long i_end = MusicReader5_DB.DatabaseAccess.currentTimeMillis();
				DebugPrinter.printToConsole("Page Render Delay:" + (i_end - i_start));
            }
			return retArray;
        }

        private List<CCSize> pageSize;

        protected override CCSize getPageSizeImpl(int real_page)
        {
            // The list is filled lazily, one zero entry per real page; a zero entry means that
            // page has not been measured yet.
            if (this.pageSize == null)
            {
                int numberOfRealPages = this.getNumberOfRealPages();
                this.pageSize = new List<CCSize>(numberOfRealPages);
                for (int i = 0; i < numberOfRealPages; i++)
                {
                    this.pageSize.Add(CCSize.Zero);
                }
            }
            int overPageCheck = real_page - 1;
            // A page past the end falls back to the first page's size.
            if (overPageCheck > this.pageSize.Count - 1)
            {
                overPageCheck = 0;
            }
            if (this.pageSize[overPageCheck].Height > 0f && this.pageSize[overPageCheck].Width > 0f)
            {
                DebugPrinter.printToConsole("Size from cache:" + this.pageSize[overPageCheck].ToString());
                return this.pageSize[overPageCheck];
            }
            lock (PDF_MFile.pdfRenderLock)//critical part - do not allow parallel rendering
            {
				float[] crop = d.GetPage(overPageCheck).GetCropBox();
                // The size is the crop-box width and height truncated to whole points: a box from
                // 0,0 to 595.3,841.9 gives 595x841.
                this.pageSize[overPageCheck] = new CCSize((float)((int)(crop[2] - crop[0])),
                    (float)((int)(crop[3] - crop[1])));
			}
			return this.pageSize[overPageCheck];
        }

		protected override int getNumberOfRealPagesImpl()
        {
            lock (PDF_MFile.pdfRenderLock)//critical part - do not allow parallel rendering
            {
                return d.PageCount;
            }
        }



        /// <summary>
        /// The backup path is checked before any change, so returnToBackup can tell whether this
        /// edit created the backup.
        /// </summary>
        public override bool rotatePage(int real_page, int rotation)
        {
			string path = System.IO.Path.Combine(FolderConfig.getRootDocumentFolder(), loadedFilePath);
			string newPath = path.Replace(".pdf", "_new.pdf", StringComparison.InvariantCultureIgnoreCase);
            string backupPath = path.Replace(".pdf", "_original.pdf", StringComparison.InvariantCultureIgnoreCase);
            bool hadBackup = File.Exists(backupPath);

			try
			{
				// Makes code-page encodings available before PdfSharp reads the file.
				System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

				PdfSharp.Pdf.PdfDocument document = PdfReader.Open(path);

				PdfPage target = document.Pages[real_page - 1];
				// Rotation adds up modulo 360: 270 plus 180 gives 90.
				target.Rotate = (target.Rotate + rotation) % 360;
				document.Save(newPath);

                replaceFile(newPath, backupPath, path, document.Pages.Count);

                reloadFile();

            }
            catch (Exception e)
            {
                returnToBackup(backupPath, path, hadBackup);
                DebugPrinter.printToConsole("Error rotatePage:" + e.ToString());
                return false;
            }

            return true;
        }

        public override bool appendFile(string file)
        {
            string path = System.IO.Path.Combine(FolderConfig.getRootDocumentFolder(), this.loadedFilePath);
            string newPath = path.Replace(".pdf", "_new.pdf", StringComparison.InvariantCultureIgnoreCase);
            string backupPath = path.Replace(".pdf", "_original.pdf", StringComparison.InvariantCultureIgnoreCase);
            bool hadBackup = File.Exists(backupPath);

            int pages_added = 0;

            try
            {
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

                //import all pages from old document
                PdfSharp.Pdf.PdfDocument document = PdfReader.Open(path);

                int start_page = document.Pages.Count;

                //import all pages from new document

                PdfSharp.Pdf.PdfDocument tempDoc = PdfReader.Open(file, PdfDocumentOpenMode.Import);
                for (int i = 0; i < tempDoc.Pages.Count; i++)
                {
                    document.AddPage(tempDoc.Pages[i]);
                }
                pages_added = tempDoc.Pages.Count;

                tempDoc.Dispose();

                document.Save(newPath);
                document.Dispose();

                // The file record gets the combined page count.
                replaceFile(newPath, backupPath, path, start_page + pages_added);

                //create new layout
                int destinationStart = PageOrder.getPageOrderList(this.piece_id, false).Count;
                for (int page = start_page+1; page <= start_page+pages_added; page++)
				{
                    new PageOrder(this.piece_id, destinationStart, page);
                    destinationStart++;
				}
                reloadFile();
            }
            catch (Exception e) {
                returnToBackup(backupPath, path, hadBackup);
                DebugPrinter.printToConsole("Error Append File:" + e.ToString());
                return false;
            }

            return true;
        }



        public override bool replacePage(string file, int source_page, int target_page)
        {
			string path = System.IO.Path.Combine(FolderConfig.getRootDocumentFolder(), this.loadedFilePath);
            string newPath = path.Replace(".pdf", "_new.pdf", StringComparison.InvariantCultureIgnoreCase);
            string tmpPath = path.Replace(".pdf", "_tmp.pdf", StringComparison.InvariantCultureIgnoreCase);
            string backupPath = path.Replace(".pdf", "_original.pdf", StringComparison.InvariantCultureIgnoreCase);
            bool hadBackup = File.Exists(backupPath);

            try
            {
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

				//import all pages from old document
                PdfSharp.Pdf.PdfDocument document = PdfReader.Open(path, PdfDocumentOpenMode.Import);
				// Pages are collected into a new document and saved to newPath; tmpPath only names
				// it and is deleted afterwards if a file exists there.
				PdfSharp.Pdf.PdfDocument destinationDocument = new PdfDocument(tmpPath);

				//import secondary document
				PdfSharp.Pdf.PdfDocument tempDoc = PdfReader.Open(file, PdfDocumentOpenMode.Import);

                int pageCount = document.Pages.Count;

                //Copy pages from original document
                for (int i = 1; i < pageCount + 1; i++)
                {
                    if (i == target_page)
                    {
                        destinationDocument.AddPage(tempDoc.Pages[source_page - 1]);
                    }
					else
                    {
                        destinationDocument.AddPage(document.Pages[i - 1]);
                    }
				}
                // Errors while closing are ignored so that the documents are still disposed and
                // the result is still saved.
                try
                {
                    tempDoc.Close();
                    document.Close();
                }
                catch (Exception e)
                {

                }
                tempDoc.Dispose();
                document.Dispose();

                //store file
                destinationDocument.Save(newPath);
                try
                {
                    destinationDocument.Close();
                }
                catch (Exception e)
				{

				}
                destinationDocument.Dispose();

                if (File.Exists(tmpPath))
					{
						File.Delete(tmpPath);
					}

                replaceFile(newPath, backupPath, path, pageCount);

                reloadFile();
            }
            catch (Exception e)
            {
                returnToBackup(backupPath, path, hadBackup);
                DebugPrinter.printToConsole("Error Append File:" + e.ToString());
                return false;
            }

            return true;
        }

        public override void reloadFile()
        {
            // Drops caches and closes the current document before reopening the file that
            // replaceFile moved into place.
            DisposeImpl();
            string path = System.IO.Path.Combine(FolderConfig.getRootDocumentFolder(), this.loadedFilePath);
            Stream stream = File.Open(path, FileMode.Open, FileAccess.Read);
			if (stream == null)
			{
				throw new Exception();
			}
			// Throws so that a failed reload reaches the caller's catch, which restores the
			// backup.
			if (!this.loadStream(stream, path))
			{
				throw new Exception();
			}
        }

        void replaceFile(string newPath, string backupPath, string path, int pageCount)
        {
            // The backup is made only once, so it keeps the file as it was before the first edit.
            if (!File.Exists(backupPath))
            {
                System.IO.File.Copy(path, backupPath);
            }

            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }

            System.IO.File.Move(newPath, path);
            // The record is looked up by the relative path and gets the new page count and a UTC
            // timestamp.
            FileRecord f = FileRecord.getFile(loadedFilePath);

            f.lastupdate = DateTime.Now.ToUniversalTime();
            f.count = pageCount;
            f.update();
        }

        // Restores the backup over the current file on failure when this edit made the backup or
        // the current file is missing; an older backup would discard the edits made since.
        void returnToBackup(string backupPath, string path, bool hadBackup) {
            if (File.Exists(backupPath) && (!hadBackup || !File.Exists(path)))
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                System.IO.File.Move(backupPath, path);
            }
        }

        protected override void DisposeImpl()
        {
            try
            {
                // resetCache runs before the document is closed, because sizing the new cache can
                // ask the document for its page count.
                this.resetCache();
                pageSize = null;
                if (d != null)
                {
                    d.Close();
                    d = null;
                    GC.Collect();
                }
			}
			catch (Exception e)
			{
                DebugPrinter.printToConsole("PDF_MFILE DISPOSE ISSUE:" + e.Message + "-" + e.StackTrace);
            }
         }

        private int speed_mode = 0;

        /// <summary>
        /// Shared by every PDF_MFile, so rendering, size and page-count queries never run at the
        /// same time.
        /// </summary>
        private static object pdfRenderLock = new object();

        /// <summary>
        /// The open PDF document; DisposeImpl closes it and sets it to null.
        /// </summary>
        private Document d;

        int prepare_delay_limit = 1250;
    }
}

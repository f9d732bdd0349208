/*
 * Hands an existing PDF file to the Android print framework. The framework calls OnLayout first,
 * which opens the file with PdfRenderer to count its pages and reports that count, a failure or a
 * cancellation through the layout callback. It then calls OnWrite, which copies the file's bytes
 * unchanged into the destination descriptor. The page count is kept in a field between the two
 * calls.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Print;
using Java.IO;
using MusicReader5;
using IOException = Java.IO.IOException;

namespace MiraLix
{
    public class PrintDocumentAdapter : Android.Print.PrintDocumentAdapter
    {
        Context context;
        Java.IO.File pdfFile;
        /// <summary>
        /// Starts at 0 and is set only when PdfRenderer opens the file, so if the first open fails,
        /// OnLayout reports failure instead of a layout.
        /// </summary>
        int totalpages = 0;

        public PrintDocumentAdapter(Context context, Java.IO.File pdfFile1)
        {
            this.context = context;
            this.pdfFile = pdfFile1;
        }

        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal  cancellationSignal, PrintDocumentAdapter.LayoutResultCallback callback, Bundle metadata)
        {
            DebugPrinter.printToConsole("PrintDocumentAdapter.OnLayout-1");
            try
            {
                PdfRenderer renderer = new PdfRenderer(ParcelFileDescriptor.Open(pdfFile, ParcelFileMode.ReadOnly));
                totalpages = renderer.PageCount;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the page-count check below picks
                // which callback runs.
                DebugPrinter.printToConsole(ex.Message + "-" + ex.StackTrace);
            }
            DebugPrinter.printToConsole("PrintDocumentAdapter.OnLayout-2");

            // Cancellation is checked only after the file has been opened and counted.
            if (cancellationSignal.IsCanceled)
            {
                 callback.OnLayoutCancelled();
            }
            else
            {
            if (totalpages > 0)
            {
                PrintDocumentInfo.Builder builder = new PrintDocumentInfo.Builder(pdfFile.Name)
                        .SetContentType(PrintContentType.Document)
                        .SetPageCount(totalpages);

                    PrintDocumentInfo info = builder.Build();
                    // Passing true marks the layout as changed.
                    callback.OnLayoutFinished(info, true);
            }
            else
            {
                callback.OnLayoutFailed("Page count is zero.");
                }
            }
            DebugPrinter.printToConsole("PrintDocumentAdapter.OnLayout-3");
        }


        public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, PrintDocumentAdapter.WriteResultCallback callback)
        {
            DebugPrinter.printToConsole("PrintDocumentAdapter.OnWrite-1");
            InputStream input = null;
            OutputStream output = null;
            if (cancellationSignal.IsCanceled)
            {
                callback.OnWriteCancelled();
            }
            else
            {
                try
                {
                    input = new FileInputStream(pdfFile);
                    output = new FileOutputStream(destination.FileDescriptor);

                    // The file is copied in 1024-byte chunks. Read returns -1 at end of stream, so
                    // the loop ends there as well as on 0.
                    byte[] buf = new byte[1024];
                    int bytesRead;

                    while ((bytesRead = input.Read(buf)) > 0)
                    {
                        output.Write(buf, 0, bytesRead);
                    }

                    // The whole document is reported as written, whatever the pages argument asked
                    // for.
                    callback.OnWriteFinished(new PageRange[] {
                PageRange.AllPages
            });

                }
                catch (Java.IO.FileNotFoundException ee)
                {
                    //Catch necessary exceptions
                    callback.OnWriteFailed(ee.ToString());
                }
                catch (System.Exception ee)
                {
                    callback.OnWriteFailed(ee.ToString());
                }
                finally
                {
                    // Closing runs in finally, so the streams are released after both success and
                    // failure. The null checks cover a failure before either stream was created.
                    try
                    {
                        input?.Close();
                        output?.Close();
                    }
                    catch (IOException e)
                    {
                        e.PrintStackTrace();
                    }
                }
            }
            DebugPrinter.printToConsole("PrintDocumentAdapter.OnWrite-2");
        }
    }
}

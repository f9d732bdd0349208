// Stand-in for Android.Print (part of Mono.Android): the print spooler lays the document out and has it written, on the
// main thread, to a file of the outbox (Android.Util.Outbox), described with the page count the adapter gave.
using System;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Print
{
    [Register("android/print/PrintManager", DoNotGenerateAcw = true)]
    public sealed class PrintManager : Java.Lang.Object
    {
        internal PrintManager()
        {
        }

        /// <summary>
        /// No print dialog appears and no PrintJob is returned: the layout is posted straight away
        /// with the given attributes or empty ones, and the adapter gets no start or finish call,
        /// unlike Android.
        /// </summary>
        public void Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes) =>
            Looper.post(() => documentAdapter.OnLayout(null, attributes ?? new PrintAttributes(), new CancellationSignal(), new Job(printJobName, documentAdapter), new Bundle()));

        /// <summary>A print job: its layout, then the document written to the outbox.</summary>
        sealed class Job : PrintDocumentAdapter.LayoutResultCallback
        {
            readonly string name;
            readonly PrintDocumentAdapter adapter;

            internal Job(string name, PrintDocumentAdapter adapter)
            {
                this.name = name;
                this.adapter = adapter;
            }

            public override void OnLayoutFinished(PrintDocumentInfo info, bool changed)
            {
                // Writing is asked for at once with all pages, whatever the page count, and the
                // cancellation signals handed out are never cancelled here.
                string job = Outbox.job("print"), file = job + "-" + info.Name;
                Looper.post(() => adapter.OnWrite(new[] { PageRange.AllPages }, new ParcelFileDescriptor(file), new CancellationSignal(), new Written(() => Looper.post(() =>
                    Outbox.describe(job, ("print job", name), ("document", info.Name), ("pages", info.PageCount), ("bytes", new System.IO.FileInfo(file).Length), ("file", file))))));
            }

            public override void OnLayoutFailed(string error) => Logcat.Write("PrintSpooler", "print job " + name + " failed: " + error);

            public override void OnLayoutCancelled() => Logcat.Write("PrintSpooler", "print job " + name + " cancelled");

            sealed class Written : PrintDocumentAdapter.WriteResultCallback
            {
                readonly Action finished;

                internal Written(Action finished)
                {
                    this.finished = finished;
                }

                public override void OnWriteFinished(PageRange[] pages) => finished();

                public override void OnWriteFailed(string error) => Logcat.Write("PrintSpooler", "writing the print job failed: " + error);

                public override void OnWriteCancelled() => Logcat.Write("PrintSpooler", "print job cancelled");
            }
        }
    }

    [Register("android/print/PrintDocumentAdapter", DoNotGenerateAcw = true)]
    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);

        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        [Register("android/print/PrintDocumentAdapter$LayoutResultCallback", DoNotGenerateAcw = true)]
        public abstract class LayoutResultCallback : Java.Lang.Object
        {
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed)
            {
            }

            public virtual void OnLayoutFailed(string error)
            {
            }

            public virtual void OnLayoutCancelled()
            {
            }
        }

        [Register("android/print/PrintDocumentAdapter$WriteResultCallback", DoNotGenerateAcw = true)]
        public abstract class WriteResultCallback : Java.Lang.Object
        {
            public virtual void OnWriteFinished(PageRange[] pages)
            {
            }

            public virtual void OnWriteFailed(string error)
            {
            }

            public virtual void OnWriteCancelled()
            {
            }
        }
    }

    [Register("android/print/PrintAttributes", DoNotGenerateAcw = true)]
    public sealed class PrintAttributes : Java.Lang.Object
    {
    }

    [Register("android/print/PageRange", DoNotGenerateAcw = true)]
    public sealed class PageRange : Java.Lang.Object
    {
        internal PageRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public static PageRange AllPages { get; } = new PageRange(0, int.MaxValue);

        internal int Start { get; }

        internal int End { get; }
    }

    public enum PrintContentType
    {
        Document = 0,
    }

    [Register("android/print/PrintDocumentInfo", DoNotGenerateAcw = true)]
    public sealed class PrintDocumentInfo : Java.Lang.Object
    {
        PrintDocumentInfo(string name, PrintContentType contentType, int pageCount)
        {
            Name = name;
            ContentType = contentType;
            PageCount = pageCount;
        }

        internal string Name { get; }

        internal PrintContentType ContentType { get; }

        internal int PageCount { get; }

        [Register("android/print/PrintDocumentInfo$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly string name;
            PrintContentType contentType;
            int pageCount = -1;

            public Builder(string name)
            {
                this.name = name;
            }

            public Builder SetContentType(PrintContentType type)
            {
                contentType = type;
                return this;
            }

            public Builder SetPageCount(int pageCount)
            {
                // Any count is taken here, where Android throws IllegalArgumentException for a
                // negative count other than -1, its unknown count.
                this.pageCount = pageCount;
                return this;
            }

            public PrintDocumentInfo Build() => new PrintDocumentInfo(name, contentType, pageCount);
        }
    }
}

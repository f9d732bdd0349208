/*
 * Runs a small HTTP/1.x server over a raw TcpListener: a static accept loop hands each socket to
 * its own RequestHandler, which parses request lines, cookies and a few headers, reads POST
 * bodies, and passes everything to the shared HttpRequestHandler. The handler's response stream is
 * copied back to the socket, and the connection stays open for further requests until an idle
 * timer closes it. If the accept loop fails too often it stops the listener, starts the server
 * again through ServerStarter, and makes the browser window reload. State shared between the loop,
 * the handlers and a restart lives in static fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Text;
using System.Threading;

using COMMON.WEBSERVER;
using MusicReader5_DB;
using MusicReader5;
using COMMON.UI;

namespace EmbeddedWebServer
{
    /// <summary>
    /// Holds only static state, so there is one listener and one request handler per process;
    /// createInstance must run before StartListen, because StartListen reads the listener field.
    /// </summary>
    class EmbeddedServer
    {
        /// <summary>
        /// Replaced on every restart; StartListen sets it to null after stopping it, before a new
        /// instance is created.
        /// </summary>
        static TcpListener listener = null;
        /// <summary>
        /// Raised when a RequestHandler starts and lowered when it finishes, so it counts the
        /// connections being served right now.
        /// </summary>
        public static int handlerCounter = 0;
        /// <summary>
        /// Seconds of idle time allowed on a kept-open connection; copied into Response.timeout
        /// before each request is handed on.
        /// </summary>
        public static int timeOutSecondsShort = 15;
        /// <summary>
        /// Starts true, becomes false once the accept loop runs, and true again when the loop has
        /// ended.
        /// </summary>
        static bool stopped = true;
        static HttpRequestHandler clientHandler = null;
        /// <summary>
        /// Counts socket errors in a row; any accepted connection sets it back to 0.
        /// </summary>
        static int exceptionCounter = 0;
        /// <summary>
        /// Set while a restart is under way, so a second failing loop does not start another
        /// restart, and so the next createInstance reloads the browser window.
        /// </summary>
        static bool restartingServer = false;

        /// <summary>
        /// Lets callers find out whether the accept loop has ended.
        /// </summary>
        public static bool hasStopped()
        {
            return stopped;
        }

        /// <summary>
        /// Starts listening at once and then launches the accept loop without awaiting it, so the
        /// method returns while connections are still being accepted. Any failure here, such as a
        /// port already in use, is only logged, and no loop is started.
        /// </summary>
        public static void createInstance(int serverPort, IPAddress address, HttpRequestHandler handler)
        {
            clientHandler = handler;
            try
            {

                long first = DatabaseAccess.currentTimeMillis();
                listener = new TcpListener(address, serverPort);
                listener.Start();
                DebugPrinter.printToConsole("Embedded Web Server Version: ");
                long second = DatabaseAccess.currentTimeMillis();
                // The task is discarded on purpose; errors inside the loop are handled by the loop
                // itself.
                _ = StartListen().ConfigureAwait(false);
                // On a restart the UI is refreshed through the main-thread scheduler, because this
                // code may run on a pool thread.
                if (restartingServer)
                {
                    MainThreadScheduler.schedule(
                        delegate
                        {
                            BrowserWindow.Instance().reload();
                            BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, null);
                        }
                    );
                }
                long third = DatabaseAccess.currentTimeMillis();
                DebugPrinter.printToConsole("Create Instance:"+(second-first).ToString()+"-"+(third-second).ToString());

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("An Exception Occurred while Listening :" + e);
            }

        }

        /// <summary>
        /// Accepts connections forever and starts a RequestHandler for each one without waiting for
        /// it to finish. A SocketException is logged and the loop goes on; the fourth one in a row
        /// (counter 0, 1, 2 and then 3 &gt; 2) is rethrown and ends the loop, and so does any other
        /// exception. After that the old listener is stopped and the server is started again.
        /// </summary>
        public static async Task StartListen()
        {
            try
            {
                stopped = false;

                while (true)
                {
                    try
                    {
                        DebugPrinter.printToConsole("Start Checking for new connection");
                        // Throws if the listener has been stopped, and that leads to the restart
                        // path below.
                        Socket socket = await listener.AcceptSocketAsync();
                        if (socket.Connected)
                        {
                            DebugPrinter.printToConsole("New Connection!-" + DatabaseAccess.currentTimeMillis().ToString());
                            RequestHandler RequestHandler = new RequestHandler(socket);
                            _ = RequestHandler.Start().ConfigureAwait(false);
                            // One successful accept shows that the restarted listener works, so
                            // the restart flag and the error count are cleared.
                            restartingServer = false;
                            exceptionCounter = 0;
                        }
                    }
                    catch (SocketException sockExc)
                    {
                        DebugPrinter.printToConsole("StartListen() - Socket Exception:" + sockExc.SocketErrorCode.ToString()+"-"+ sockExc.Message+"-"+ sockExc.StackTrace);
                        if (exceptionCounter > 2)
                        {
                            throw sockExc;
                        }
                        exceptionCounter++;
                        DebugPrinter.printToConsole("Listener Restarted");
                    }
                }

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Webserver Stopped:-" + e.Message + "-" + e.StackTrace);
            }
            // Reached only when the loop has failed, never on a normal path.
            stopped = true;
            // The flag is set before any await, so a failure during the restart cannot trigger a
            // restart of its own.
            if (!restartingServer)
            {
                restartingServer = true;
                if (listener != null)
                {
                    try
                    {
                        listener.Stop();                        
                    }
                    catch (Exception e1)
                    {
                        DebugPrinter.printToConsole("Restart Server - Couldn't Stop Old.");
                    }
                    listener = null;
                    GC.Collect();

                }
                
                // A new listener is expected from this call, after which the browser page is
                // reloaded and set back to the middle display mode.
                await ServerStarter.startServer();
                BrowserWindow.Instance().reload();
                BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, null);

            }


        }
        /// <summary>
        /// Serves one client socket: it may read several requests one after another on the same
        /// connection, and it owns and disposes the socket.
        /// </summary>
        private class RequestHandler
        {
            /// <summary>
            /// Set only by the idle timer, so the read error that follows a timer-driven close is
            /// not logged as a problem.
            /// </summary>
            public bool timedOut = false;
            /// <summary>
            /// One-shot timer that closes the socket when no new line arrives within the idle
            /// period after a response; it is cancelled as soon as any line is read.
            /// </summary>
            private Timer timeOutTimer;

            public Socket clientRequestSocket;

            public RequestHandler( Socket mySocket)
            {
                clientRequestSocket = mySocket;
            }

            /// <summary>
            /// Reads header lines one at a time and builds up the state of one request: method, URL
            /// with query parameters, cookies, Content-Length, and the If-Modified-Since and
            /// If-None-Match values. On the blank line after the headers it reads the body, calls
            /// the handler, writes the response, and resets that state for the next request on the
            /// same connection. The loop ends when the stream ends, when the URL is empty, or when
            /// writing fails.
            /// </summary>
            public async Task Start()
            {
                
                
                // Shared counter raised here and lowered at the end of this method; the number is
                // used only in the log lines.
                int handlerNumber = ++handlerCounter;
                DebugPrinter.printToConsole("##########"+" NEW CONNECTION:"+handlerNumber.ToString());
                try
                {
                    long startTime_onEntry=0;
                    NetworkStream networkStream_ = new NetworkStream(clientRequestSocket);
                    MyNetworkStream networkStream = new MyNetworkStream(networkStream_);
                    // ISO-8859-1 maps each byte to exactly one char, so a count of characters read
                    // equals the byte count given by Content-Length.
                    StreamReader streamReader = new StreamReader(networkStream, Encoding.GetEncoding("ISO-8859-1"), true, 8192);
                    clientRequestSocket.Blocking = true;
                    
                   
                    string line = null;
                    Dictionary<string, string> parameters=new Dictionary<string, string>();
                    Dictionary<string, string> cookies = new Dictionary<string, string>();
                    String requestType = "";
                    bool isPostRequest = false;
                    string url="";
                    bool fileAttached=false;
                    int len = 0;
                    // Returns null once the client closes the connection, and that ends the loop.
                    while ((line = await streamReader.ReadLineAsync()) != null)
                    {
                        long currentTimeInLoop = DatabaseAccess.currentTimeMillis();
                        // Any incoming line means the connection is active again, so a pending
                        // idle timeout is cancelled.
                        if (timeOutTimer != null)
                        {
                            timeOutTimer.Dispose();
                            timeOutTimer=null;
                        }
                        long timeOut = DatabaseAccess.currentTimeMillis();
                        // The request line is looked for only while no method has been recorded;
                        // methods other than GET and POST are never recorded, so their lines fall
                        // through to the header checks.
                        if (requestType.Length == 0) {
                            if (line.StartsWith("GET") || line.StartsWith("POST"))
                            {
                                // For example "GET /list?id=5&q=a%20b HTTP/1.1" gives requestType
                                // "GET" and url "/list?id=5&q=a%20b".
                                string[] split = line.Split(' ');
                                requestType = split[0];
                                url = split[1];
                                isPostRequest = requestType.Equals("POST");
                                fileAttached = requestType.Equals("POST");
                                // The query is cut off the URL and split on '&' and '='; with the
                                // example above, url becomes "/list" and parameters get id=5 and
                                // q="a b". A pair without '=' is dropped, and for "a=1=2" only "1"
                                // is kept.
                                int pos = url.IndexOf("?");
                                if (pos >= 0)
                                {
                                    String url_part2 = url.Substring(pos + 1);
                                    url = url.Substring(0, pos);



                                    string[] paramKeyValue = url_part2.Split('&');
                                    foreach (string par in paramKeyValue)
                                    {
                                        string[] keyValue = par.Split('=');
                                        if (keyValue.Length >= 2)
                                        {
                                            string key = Uri.UnescapeDataString(keyValue[0]);
                                            string value = Uri.UnescapeDataString(keyValue[1]);
                                            // Removing first means a later duplicate key replaces
                                            // the earlier one instead of throwing.
                                            parameters.Remove(key);
                                            parameters.Add(key, value);
                                        }
                                    }

                                }
                                long startTime_OnLoop2 = DatabaseAccess.currentTimeMillis();

                                if (startTime_onEntry == 0)
                                {
                                    startTime_onEntry = DatabaseAccess.currentTimeMillis();

                                }
                                continue;
                            }
                        }
                        // "Cookie: a=1; b" stores a="1" and b=""; the split allows at most two
                        // parts, so '=' inside a value is kept, and empty names are skipped.
                        if (line.StartsWith("Cookie: "))
                        {
                            foreach (String cookie in line.Substring(8).Split(';'))
                            {
                                String[] split = cookie.Trim().Split(new char[] { '=' }, 2);
                                if (split[0].Length == 0)
                                {
                                    continue;
                                }
                                cookies.Remove(split[0]);
                                cookies.Add(split[0], split.Length > 1 ? split[1] : "");
                            }
                        }
                        else if (line.StartsWith("Content-Type: "))
                        {
                            if (isPostRequest)
                            {
                                // A multipart POST clears fileAttached, so its body is read as
                                // text below; any other POST body goes to a temp file.
                                if (line.IndexOf("multipart/form-data") > -1)
                                {
                                    fileAttached = false;

                                }
                            }
                        }
                        else if (isPostRequest && line.StartsWith("Content-Length: "))
                        {
                            // Int32.Parse throws on a malformed value, and that ends the
                            // connection through the outer catch.
                            len = Int32.Parse(line.Substring(16));
                        }
                        else if (line.StartsWith("If-Modified-Since: "))
                        {
                            // These headers are stored under their own names in parameters, so the
                            // handler can answer conditional requests.
                            parameters.Remove("If-Modified-Since");
                            parameters.Add("If-Modified-Since", line.Substring(19));

                        }
                        else if (line.StartsWith("If-None-Match: "))
                        {
                            parameters.Remove("If-None-Match");
                            parameters.Add("If-None-Match", line.Substring(15));
                        }
                        else if (requestType.Length > 0 && url.Length > 0 && line.Equals(""))
                        {
                            long startProcessingTime = DatabaseAccess.currentTimeMillis();
                            if (isPostRequest)
                            {

                                // Writes the raw body to a new file in the temp folder and passes
                                // its path to the handler as the parameter temp_file_content.
                                if (fileAttached)
                                {
                                    try
                                    {
                                        string filename = "temp_storage";
                                        filename += DatabaseAccess.generateUniqueID().ToString();
                                        string temp_file = Path.Combine(FolderConfig.getTempFolder(), filename);
                                        // If the file already exists, "t" is appended until the
                                        // name is free.
                                        while (File.Exists(temp_file))
                                        {
                                            filename += "t";
                                            temp_file = Path.Combine(FolderConfig.getTempFolder(), filename);
                                        }
                                        FileStream fs = new FileStream(temp_file, FileMode.Create);
                                        int block_size = 200000;
                                        // Buffer size is Content-Length capped at 200000 bytes,
                                        // and never negative; for a length of 0 the array is
                                        // empty.
                                        byte[] b = new byte[Math.Min(block_size, Math.Max(len, 0))];
                                        int totalCount = 0;
                                        byte[] lastReadBlock = networkStream.getLastRead();
                                        int lastCount = networkStream.getLastCount();
                                        // The StreamReader may already hold the start of the body,
                                        // so the most recent raw block from the stream is searched
                                        // for CR LF CR LF. When the byte three places ahead is not
                                        // CR or LF, no terminator can start here or at the next
                                        // three positions, so the index skips ahead by four in
                                        // all.
                                        for (int i = 0; i < lastReadBlock.Length - 3; i++)
                                        {
                                            char c = (char)lastReadBlock[i + 3];
                                            if (c != '\r' && c != '\n')
                                            {
                                                i += 3;
                                            }
                                            else if (lastReadBlock[i] == 13 && lastReadBlock[i + 1] == 10 && lastReadBlock[i + 2] == 13 && c == '\n')
                                            {
                                                // If the terminator starts at 300 in a block of 1000
                                                // bytes, the body starts at 304, so 696 bytes are
                                                // already here; with a Content-Length of 500 only
                                                // 500 are written.
                                                int startPos = i + 4;
                                                int remainSize = lastCount - startPos;
                                                remainSize = Math.Min(remainSize, len);
                                                await fs.WriteAsync(lastReadBlock, startPos, remainSize);
                                                totalCount = remainSize;

                                                break;
                                            }
                                        }
                                        // The rest of the body is read straight from the network
                                        // stream, not through the reader, and the loop stops early
                                        // if the client closes.
                                        while (totalCount < len)
                                        {
                                            int localCount = await networkStream.ReadAsync(b, 0, Math.Min(block_size, len - totalCount));
                                            if (localCount <= 0)
                                            {
                                                break;
                                            }
                                            totalCount += localCount;
                                            await fs.WriteAsync(b, 0, localCount);
                                        }
                                      
                                        await fs.FlushAsync();
                                        fs.Close();
                                        if (parameters.ContainsKey("temp_file_content")) {
                                            parameters.Remove("temp_file_content");
                                        }
                                        parameters.Add("temp_file_content", temp_file);
                                        // The reader's buffered chars come from bytes that are
                                        // already in the file, so they are dropped before the next
                                        // header line is read.
                                        streamReader.DiscardBufferedData();
                                    }
                                    catch (System.Exception e1)
                                    {
                                        DebugPrinter.printToConsole("Error:"+ e1);
                                    }

                                }
                                else
                                {
                                    long startTime_IterativePostMerge = DatabaseAccess.currentTimeMillis();
                                    // Reads exactly Content-Length characters in blocks of up to
                                    // 8192; with ISO-8859-1 this equals the byte length of the
                                    // body.
                                    char[] postDataChars = new char[Math.Min(8192, len)];
                                    StringBuilder postDataBuilder = new StringBuilder();
                                    int readCharCounter = 0;
                                    while (readCharCounter < len)
                                    {
                                        int count = await streamReader.ReadBlockAsync(postDataChars, 0, Math.Min(postDataChars.Length, len - readCharCounter));
                                        if (count <= 0)
                                        {
                                            break;
                                        }
                                        postDataBuilder.Append(postDataChars, 0, count);
                                        readCharCounter += count;
                                    }
                                    long startTime_StringReading = DatabaseAccess.currentTimeMillis();
                                    string postDataStr = postDataBuilder.ToString();
                                    long startTime_StringSplit = DatabaseAccess.currentTimeMillis();
                                    // The body is split on '&' and '=' in the same way as the
                                    // query string; pairs without '=' are dropped.
                                    string[] paramKeyValue = postDataStr.Split('&');
                                    foreach (string par in paramKeyValue)
                                    {

                                        string[] keyValue = par.Split('=');
                                        if (keyValue.Length >= 2)
                                        {
                                            string key = Uri.EscapeDataString(keyValue[0]);
                                            string value = EscapeDataString(keyValue[1]);
                                            parameters.Remove(key);
                                            parameters.Add(key, value);
                                        }
                                    }
                                    long startTime_paramExtraction = DatabaseAccess.currentTimeMillis();
                                    DebugPrinter.printToConsole(
                                        "Post Data Extracted:" 
                                        +(startTime_StringReading- startTime_IterativePostMerge)
                                        +"-"
                                        + (startTime_StringSplit - startTime_StringReading)
                                        +"-"
                                        + (startTime_paramExtraction - startTime_StringSplit)
                                        );
                                }

                            }
                            // The handler may change Response.timeout, and the value it has
                            // afterwards sets the idle delay armed after the response.
                            Response.timeout = timeOutSecondsShort;
                            long readPost = DatabaseAccess.currentTimeMillis();
                            HttpRequestHandler  clientHandler= EmbeddedServer.clientHandler;
                            // A URL of only blank space ends the connection without any response.
                            if (url.Trim().Length == 0) {
                                DebugPrinter.printToConsole("ERROR - incorrect request:" + requestType + "-" + url);
                                break;
                                    
                            }
                            // The handler returns the whole response, status line and headers
                            // included as far as this code can tell, as a stream that is copied to
                            // the socket unchanged.
                            Stream response = clientHandler.handleRequest(requestType, url, parameters, cookies);
                            long serveProcessTime = DatabaseAccess.currentTimeMillis();

                            try
                            {
                                // Copies the response in blocks of up to 100000 bytes and flushes
                                // after each one, so the client receives data as it is produced.
                                int block_size = 100000;
                                byte[] b = new byte[block_size];
                                int count = 0;
                                int sumTotal = 0;
                                while ((count = response.Read(b, 0, block_size)) > 0)
                                {
                                    await networkStream.WriteAsync(b, 0, count);
                                    await networkStream.FlushAsync();
                                    sumTotal += count;
                                }
                                response.Dispose();
                                // A forced collection follows responses over 10485760 bytes (10
                                // MB).
                                if (sumTotal > 10*1024*1024)
                                {
                                    GC.Collect();
                                }
                                long endProcessTime = DatabaseAccess.currentTimeMillis();
                                // Clears the per-request state so the next request line on this
                                // connection is parsed from scratch.
                                parameters = new Dictionary<string, string>();
                                cookies = new Dictionary<string, string>();
                                requestType = "";
                                url = "";
                                len = 0;
                                startTime_onEntry = 0;
                                // Arms the idle close: with the default of 15 seconds the delay is
                                // (15 + 0.5) * 1000 = 15500 ms, and it fires only once.
                                timeOutTimer = new Timer(
                                     (x =>
                                     {
                                         processTimeout(x);
                                     }), new Object(), (int)((Response.timeout + 0.5) * 1000), Timeout.Infinite);

                            }
                            catch (Exception e1)
                            {
                                DebugPrinter.printToConsole("Embedded Server:"+e1.Message+"-"+ e1.StackTrace);
                                break;
                            }
                        }
                    }
                    // Reached when the client closes or the loop breaks; the socket is released
                    // last, after the streams that wrap it.
                    streamReader.Dispose();
                    networkStream.Flush();
                    networkStream.Dispose();
                    networkStream_.Dispose();
                    clientRequestSocket.Dispose();
                }
                catch (Exception e3)
                {
                    // After a timer-driven close, the failed read that follows is expected and is
                    // not logged.
                    if (!timedOut)
                    {
                        DebugPrinter.printToConsole("Connection Problem:" + e3.Message + "-" + e3.StackTrace);
                    }
                }

                // Runs on every exit path of the method, whether it ended normally or through the
                // catch above.
                handlerCounter--;
                DebugPrinter.printToConsole("##########" + " CLOSED CONNECTION:" + handlerNumber.ToString());
            }

            /// <summary>
            /// Inputs shorter than 65519 characters are escaped in one call. Longer ones are
            /// escaped in slices of 65519 characters that are then joined, so each
            /// Uri.EscapeDataString call stays below that length; for 140000 characters the slices
            /// are 65519, 65519 and 8962.
            /// </summary>
            public String EscapeDataString(string value)
            {
                if (value.Length < 65519)
                {
                    return Uri.EscapeDataString(value);
                }
                int pageSize = 65519;
                StringBuilder sb = new StringBuilder();
                int subSections = value.Length / pageSize;

                for (var i = 0; i <= subSections; i++)
                {
                    if (i < subSections)
                        sb.Append(Uri.EscapeDataString(value.Substring(pageSize * i, pageSize)));
                    else
                        sb.Append(Uri.EscapeDataString(value.Substring(pageSize * i)));
                }

                return sb.ToString();
            }

            /// <summary>
            /// Closing the socket here also ends any read still waiting on it inside Start.
            /// </summary>
            public void Dispose()
            {
                clientRequestSocket.Dispose();
            }

            /// <summary>
            /// Runs on a timer thread; it sets timedOut before disposing, so the read failure that
            /// follows in Start is not logged.
            /// </summary>
            void processTimeout(object state)
            {
                timedOut = true;
                DebugPrinter.printToConsole("Socket Automatically Closed");
                Dispose();

            }
        }
    }
}

/*
 * Exposes a bridge object that JavaScript running in the app's Android WebView calls to read
 * files, run SQL, drive playback, pages, MIDI, cloud storage and account state. Most calls go
 * through callFunction, which parses a query-string-like command such as
 * "NAME?key=value&key2=value2" into a type and a dictionary of decoded parameters, then branches
 * on the type. Work that touches the UI or is long-running is handed to
 * MainThreadScheduler.schedule, so those branches return a fixed acknowledgement ("called",
 * "DONE", "STARTED") before the work finishes. Results that take time are then read by the page
 * through a matching poll command. Every failure inside callFunction is logged and turned into a
 * null result, while the direct exported methods return "" on failure instead.
 */
using Android.Content;
using Android.Webkit;
using Commons.Music.Midi;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using COMMON.FUNCTION;
using COMMON.FUNCTION.CLOUD;
using COMMON.MEDIA;
using Microsoft.Xna.Framework.Input;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using MusicReader_Common.MEDIA;
using SqlSync;

namespace COMMON.UI.Browser
{
    /// <summary>
    /// Derives from Java.Lang.Object so the Android WebView can bind an instance to JavaScript;
    /// only members carrying both [Export] and [JavascriptInterface] are reachable from page
    /// script, and every such member returns a string or nothing because that is what crosses the
    /// bridge.
    /// </summary>
    class JSAPPAccess : Java.Lang.Object
    {
        /// <summary>
        /// Reads the file at the given location as text and never hands null back to JavaScript: a
        /// missing or unreadable file and any exception all produce the empty string.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public String getTextFile(String location)
        {
            try
            {
                // FileManagerUtils.getFileContentString interprets the location string itself;
                // this method passes it through unchanged, whether a path or a URI.
                String content = FileManagerUtils.getFileContentString(location);
                // A null result is turned into "" so JavaScript can treat "" as the single failure
                // value for both the null case and the exception path below.
                if (content == null) content = "";
                return content;
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Browser getTextFile EXCEPTION:" + e.Message);
                return "";
            }
        }


        /// <summary>
        /// Runs a SQL statement through Sql2JsonProcessor.SQL2JSON and returns its JSON text
        /// unchanged; any exception is logged and reported to the page as "".
        /// </summary>
        [Export]
        [JavascriptInterface]
        public String sqlQuery(String sql)
        {
            try
            {
                return Sql2JsonProcessor.SQL2JSON(sql);
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Browser SQLQUERY EXCEPTION:" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Central dispatcher for commands from page script. The part before the first '?' is the
        /// command name (compared case-insensitively), and the rest holds '&amp;'-separated
        /// key=value pairs whose keys are case-sensitive. Any parse error, missing key or thrown
        /// exception falls into the catch at the end and yields null, as do command names and
        /// sub-functions that no branch returns from.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public String callFunction(string action_string)
        {
            try
            {
                // Only tokens[0] and tokens[1] are used, so a literal '?' inside a value cuts the
                // value short and drops everything after it; callers must percent-encode it.
                String[] tokens = action_string.Split('?');
                // ToUpper makes "sqlQuery" and "SQLQUERY" the same command; parameter names are
                // not normalised the same way.
                String function_type = tokens[0].ToUpper();
                // Holds the decoded parameters for whichever branch runs. Example:
                // "GETTEXTFILE?uri=a%2Fb.txt" gives function_type "GETTEXTFILE" and
                // variables["uri"] = "a/b.txt".
                Dictionary<String, String> variables = new Dictionary<String, String>();
                if (tokens.Length > 1)
                {
                    // Splitting happens before decoding, so an encoded "%26" inside a value
                    // survives as '&' instead of starting a new pair.
                    foreach (string variable_pair in tokens[1].Split('&'))
                    {
                        // A pair without '=' leaves pair_tokens with one element, and reading
                        // pair_tokens[1] throws, which ends the whole call with null; a raw second
                        // '=' truncates the value at that point.
                        string[] pair_tokens = variable_pair.Split('=');
                        // Dictionary.Add throws on a repeated key, so "a=1&a=2" makes the whole
                        // command fail with null rather than keep either value.
                        variables.Add(pair_tokens[0], WebUtility.UrlDecode(pair_tokens[1]));
                    }

                }
                // Each branch below reads only the parameters it needs; indexing a key the caller
                // omitted throws KeyNotFoundException and turns the result into null.
                if (function_type == "SQLQUERY")
                {
                    return sqlQuery(variables["sql"]);
                }
                else if (function_type == "LOGINFORMATION")
                {
                    logInformation(variables["line"]);
                    return null;
                }
                else if (function_type == "KEYPRESS")
                {
                    // Synthetic key presses reach the main scene only while the browser is not the
                    // top-most view; otherwise the page gets "REFUSED" and nothing is sent.
                    if (BrowserWindow.Instance().isVisibleOnTop() == false)
                    {
                        // Parsing the key code and sending the press/release pair both happen
                        // inside the scheduled lambda, so "DONE" only means the work was queued; a
                        // bad "key" value fails there rather than in this method's catch.
                        MainThreadScheduler.schedule(() =>
                        {
                            // The value is parsed as a short and then cast to Keys, so it must be
                            // a numeric key code, for example "key=13", not a key name.
                            int key = short.Parse(variables["key"]);
                            MainInterfaceScene.sharedInstance.KeyPressed((Keys)key);
                            MainInterfaceScene.sharedInstance.KeyReleased((Keys)key);
                        });
                        return "DONE";
                    }
                    else
                    {
                        return "REFUSED";
                    }
                }
                else if (function_type == "GETTEXTFILE")
                {
                    return getTextFile(variables["uri"]);
                }
                else if (function_type == "GETBASE64FILE")
                {
                    return FileManagerUtils.getFileContentBase64(variables["uri"]);
                }
                else if (function_type == "GETTEXTFILEFROMS3")
                {
                    // The client is configured on every call; when configuration fails the page
                    // receives "" just as it would for an empty file.
                    if (AWS.S3FileSync.configureClient())
                    {
                        return AWS.S3FileSync.getTextFileFromS3(variables["path"]);
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (function_type == "MENUITEMS")
                {
                    String type = variables["type"];
                    // forceRefresh is optional and only the exact lowercase string "true" enables
                    // it; "True" or "1" leave it false.
                    bool forece_refresh = variables.ContainsKey("forceRefresh") && variables["forceRefresh"] == "true";
                    return MusicReader_Common_UWP.COMMON.MenuConfig.getMenuConfigJSON(type, forece_refresh);
                }
                else if (function_type == "ACTION")
                {
                    // Actions are matched by case-insensitive suffix, and the first entry in
                    // Actions.all whose name ends the requested name wins. Example: name
                    // "menu/Print" matches an action named "print" and the loop stops there.
                    foreach (MyAction action in Actions.all)
                    {
                        // Because this is a suffix test, an action whose name is a suffix of
                        // another's can shadow it, depending on the order of Actions.all.
                        if (variables["name"].ToLower().EndsWith(action.name.ToLower()))
                        {
                            DebugPrinter.printToConsole("ACTION TRIGGER:" + variables["name"]);
                            MainThreadScheduler.schedule(action.action);
                            return "called";
                        }
                    }
                    DebugPrinter.printToConsole("ACTION NOT FOUND:" + variables["name"]);
                    return "not called";
                }

                else if (function_type == "BROWSER")
                {
                    DebugPrinter.printToConsole("Browser Start1:" + DatabaseAccess.currentTimeMillis());
                    String js = null;
                    // Both "js" and "path" are optional; a BROWSER call with neither only logs and
                    // returns "called".
                    if (variables.ContainsKey("js"))
                    {
                        js = variables["js"];
                    }

                    String path = null;
                    if (variables.ContainsKey("path"))
                    {
                        path = variables["path"];
                    }

                    // The script is passed to doJavascript directly, before any navigation is
                    // queued below.
                    if (js != null) BrowserWindow.Instance().doJavascript(js);
                    // Any path starting with "http" (which also covers "https") is opened as a URL
                    // through the scheduler; every other non-null path is treated as a page for
                    // the middle display mode.
                    if (path != null && path.StartsWith("http"))
                    {
                        MainThreadScheduler.schedule(() =>
                        {
                            BrowserWindow.Instance().openURL(path);
                        });

                    }
                    else if (path != null)
                    {
                        // Non-URL paths switch the browser into the middle display mode showing
                        // that path, called directly rather than through the scheduler.
                        BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, path);
                    }

                    return "called";


                }
                else if (function_type == "MENU")
                {
                    DebugPrinter.printToConsole("MENU Start1:" + DatabaseAccess.currentTimeMillis());
                    String path = null;
                    if (variables.ContainsKey("path"))
                    {
                        path = variables["path"];
                    }

                    // With no "path" parameter nothing changes, yet the page still receives
                    // "called".
                    if (path != null) BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, path);
                    return "called";

                }
                else if (function_type == "AUTHBROWSER")
                {
                    String url = variables["url"];
                    MainThreadScheduler.schedule(() =>
                    {
                        // The placeholder test is done inside the scheduled lambda on a trimmed,
                        // lowercased copy, and a match replaces the captured url with the
                        // configured start page before it is opened.
                        if (url.Trim().ToLower().Contains("startpage.musicreader"))
                        {
                            url = FolderConfig.getBrowserModuleStartpage();
                        }
                        AuthenticationWindow.Instance().openURL(url);
                    });
                    return "called";
                }
                else if (function_type == "PRINT_URL")
                {

                    // The lambda is async, so the synchronous HEAD request and the print call run
                    // in the scheduled work item instead of in callFunction, which returns
                    // "called" at once.
                    MainThreadScheduler.schedule(async () =>
                    {
                        String url = variables["url"];

                        //Resolve 301
                        try
                        {
                            // The HEAD request follows at most one redirect by hand: a 301 or 302
                            // replaces url with the Location header, and any other status keeps
                            // the original url.
                            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                            // Automatic redirects are switched off so the 301/302 response itself
                            // is returned and its Location header can be read.
                            req.AllowAutoRedirect = false;
                            req.Method = "HEAD";
                            using(HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                            {
                                // Example: a 302 whose Location is ".../file.pdf" makes
                                // printPDFURL receive that address instead of the short link that
                                // was passed in.
                                if ((int)resp.StatusCode == 301 || (int)resp.StatusCode == 302)
                                {
                                    url = resp.Headers["Location"];
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            // HttpWebRequest throws for error statuses and network failures; these
                            // are only logged, and printing still goes ahead with the unresolved
                            // url.
                            Console.WriteLine("Error Retrieve 301 Redirect: "+e.Message);
                        }
                        // Runs whether or not the redirect lookup succeeded, always with the
                        // latest value of url.
                        await ((MRActivity)MRActivity.instance).printPDFURL(url);
                    });
                    return "called";

                }
                else if (function_type == "SHARE_FILE")
                {
                    MainThreadScheduler.schedule(async () =>
                    {
                        try
                        {
                            HttpResponseMessage response = await new HttpClient().GetAsync(new Uri(variables["url"]));
                            // The local file name is the last '/'-separated segment of the URL
                            // with any query string removed. Example: ".../docs/score.pdf?sig=1"
                            // gives "score.pdf".
                            string[] tokens = variables["url"].Split("/");
                            String file_name = tokens[tokens.Length-1].Split("?")[0];
                            // Files land in the app's temp folder under that name, so a later
                            // share of a file with the same name overwrites the earlier download
                            // (FileMode.Create).
                            String file_path = System.IO.Path.Combine(FolderConfig.getTempFolder(), file_name);
                            // The response body is copied to disk in full before the share sheet
                            // is shown, since ShareFile needs a local path.
                            using (var fs = new System.IO.FileStream(
                                file_path,
                            System.IO.FileMode.Create, System.IO.FileAccess.Write))
                            {
                                await response.Content.CopyToAsync(fs);
                                fs.Close();
                            }
                            DebugPrinter.printToConsole("File Extists:" + System.IO.File.Exists(file_path));
                            // The share request points at the downloaded local file, not at the
                            // remote URL.
                            var file = new Xamarin.Essentials.ShareFileRequest
                            {
                                Title = "Share Files",
                                File = new Xamarin.Essentials.ShareFile(file_path)
                            };
                            await Xamarin.Essentials.Share.RequestAsync(file);
                        }
                        catch (Exception e)
                        {
                            DebugPrinter.printToConsole(e.Message + "-" + e.StackTrace);
                        }
                    });
                    return "called";

                }
                else if (function_type == "SHARE_URL")
                {
                    MainThreadScheduler.schedule(async () =>
                    {
                        try
                        {
                            // Shares the URL itself as a link; nothing is downloaded, unlike
                            // SHARE_FILE.
                            var file = new Xamarin.Essentials.ShareTextRequest
                            {
                                Title = "Share Web Link",
                                Uri = variables["url"]
                            };
                            await Xamarin.Essentials.Share.RequestAsync(file);
                        }
                        catch (Exception e)
                        {
                            DebugPrinter.printToConsole(e.Message + "-" + e.StackTrace);
                        }
                    });
                    return "called";

                }
                else if (function_type == "EMAIL_URL")
                {
                    MainThreadScheduler.schedule(() =>
                    {
                        try
                        {
                            // The result of ComposeAsync is not awaited, so the catch around it
                            // only sees exceptions raised before the returned task starts running.
                            Xamarin.Essentials.Email.ComposeAsync(new Xamarin.Essentials.EmailMessage
                            {
                                Subject = "PDF File from MusicReader",
                                Body = "Please download files here:<br/>\n\r"+variables["url"]
                            });
                        }
                        catch (Exception e)
                        {
                            DebugPrinter.printToConsole(e.Message + "-" + e.StackTrace);
                        }
                    });
                    return "called";
                }
                else if (function_type == "BROWSER_EXTERNAL")
                {
                    openInExternalBrowser(variables["path"]);
                    return "called";
                }
                else if (function_type == "CURRENTPIECEPAGE")
                {
                    // Holds the database lock while reading the current file and page state, so
                    // the six values describe one consistent moment.
                    lock (DatabaseActionScheduler.sqlLock())
                    {
                        MFile file = PlayListManager.getCurrentFile();
                        long piece_id = file.piece_id;
                        int[] current_page_range = PlayListManager.getPageRangeCurrent();
                        int pagenumber_first = current_page_range[0];
                        int pagenumber_last = current_page_range[1];
                        int pagenumber_current = DisplayMode.currentMode().getPageNumber();
                        int page_number_number = file.getNumberOfPages();
                        String is_halfmode = DisplayMode.currentMode().isTurnedHalf() + "";
                        // Result is six '-'-separated fields: piece id, first page of range, last
                        // page of range, current page, page count, half mode. Example:
                        // "42-1-10-3-12-false"; the bool prints as "True"/"False", hence the
                        // ToLower.
                        return piece_id + "-" + pagenumber_first + "-" + pagenumber_last + "-" + pagenumber_current + "-" + page_number_number + "-" + is_halfmode.ToLower();
                    }
                }
                else if (function_type == "SCREENSIZE")
                {
                    // Width and height are formatted with the current culture, giving e.g.
                    // "1280x800"; fractional sizes would carry that culture's decimal separator.
                    float width = MainInterfaceScene.sharedInstance.ContentSize.Width;
                    float height = MainInterfaceScene.sharedInstance.ContentSize.Height;
                    return width + "x" + height;
                }
                else if (function_type == "INSTALLED_MODULES")
                {
                    long delay_1 = DatabaseAccess.currentTimeMillis();
                    return MusicReader_Common_UWP.COMMON.MenuConfig.getInstalledModules();
                }
                else if (function_type == "TOPAGE")
                {
                    // The page number is parsed before scheduling, so a non-numeric "number" fails
                    // here and is caught by this method.
                    int number = int.Parse(variables["number"]);
                    MainThreadScheduler.schedule(() =>
                    {
                        // If the browser covers the score, the target page is stored in
                        // DisplayMode.switchPageNumber and the browser is hidden; otherwise the
                        // current display mode jumps to the page directly.
                        if (BrowserWindow.Instance().isVisibleOnTop())
                        {
                            DisplayMode.switchPageNumber = number;
                            BrowserWindow.Instance().hideBrowser();
                        }
                        else
                        {
                            DisplayMode.currentMode().toPage(number);
                        }
                    });

                }
                else if (function_type == "OPEN")
                {
                    // Opening works through shared static state: DisplayMode.loadPieceID and, when
                    // "page" is given, DisplayMode.switchPageNumber are set here and read
                    // elsewhere when the piece is loaded.
                    long piece_id = long.Parse(variables["piece_id"]);
                    DebugPrinter.printToConsole("Open Piece ID:" + piece_id);
                    DisplayMode.loadPieceID = piece_id;
                    if (variables.ContainsKey("page")) DisplayMode.switchPageNumber = int.Parse(variables["page"]);
                    if (BrowserWindow.Instance().isVisibleOnTop())
                    {
                        // The hide request is scheduled from inside another scheduled action, so
                        // it runs at least one scheduler pass later than a single schedule would.
                        MainThreadScheduler.schedule(() => { MainThreadScheduler.schedule(() => { BrowserWindow.Instance().hideBrowser(); }); });
                    } //wait until display mode has been changed
                    // AppControl.resumeFor(AppControl.resumeTime) runs on every OPEN, whether or
                    // not the browser was on top.
                    AppControl.resumeFor(AppControl.resumeTime);
                    return "DONE";

                }
                else if (function_type == "RELOAD_FILE")
                {
                    PlayListManager.getCurrentFile().reloadFile();
                    return "DONE";
                }

                else if (function_type == "PAGE")
                {
                    // PAGE takes the sub-command in "function"; IMAGE and SIZE need "piece" and
                    // "page", ROTATE needs "rotation", and any other value returns null.
                    String function = variables["function"].ToUpper();
                    if (function == "IMAGE")
                    {
                        long delay_1 = DatabaseAccess.currentTimeMillis();
                        long piece_id = long.Parse(variables["piece"]);
                        int pagenumber = int.Parse(variables["page"]);
                        int max_width = int.Parse(variables["width"]);
                        int max_height = int.Parse(variables["height"]);
                        // Only the exact, case-sensitive value "RAW" produces output; any other
                        // "format" returns "" after the page has still been rendered.
                        String format = "RAW";
                        if (variables.ContainsKey("format"))
                        {
                            format = variables["format"];
                        }
                        byte[] data = null;
                        MFile file = null;
                        // The already-open file is reused when the requested piece is the current
                        // one; otherwise a PDF_MFile is built from the piece's first sheet-music
                        // file, and a missing piece, file list or file record returns "".
                        if (PlayListManager.getCurrentFile().piece_id == piece_id)
                        {
                            file = PlayListManager.getCurrentFile();
                        }
                        else
                        {
                            Piece piece = Piece.getPiece(piece_id);
                            if (piece == null) return "";
                            var files = piece.getFiles(PieceFile.type_sheetmusic);
                            if (files.Count == 0) return "";
                            FileRecord file_record = files[0].getFile();
                            if (file_record == null) return "";
                            file = new PDF_MFile(file_record.path, piece_id);
                            if (file == null) return "";
                        }
                        // The page is scaled to fit inside width by height before rendering, so
                        // the rendered image never exceeds the requested box in either dimension.
                        var page_size = file.getPageSizeInside(pagenumber, max_width, max_height);
                        data = file.getPageContent(pagenumber, (int)page_size.Width, (int)page_size.Height, true);
                        long delay_2 = DatabaseAccess.currentTimeMillis();
                        String result = "";
                        // The rendered bytes are returned as a Base64 string so they can cross the
                        // string-only bridge and be used, for example, in a data URI.
                        if (format.Equals("RAW")) result = Convert.ToBase64String(data);
                        long delay_3 = DatabaseAccess.currentTimeMillis();
                        // Logs two timings in milliseconds: rendering (delay_2 - delay_1) and
                        // encoding (delay_3 - delay_2).
                        DebugPrinter.printToConsole("Page Image Delay:" + (delay_2 - delay_1) + "+" + (delay_3 - delay_2));
                        return result;

                    }
                    else if (function == "SIZE")
                    {
                        // SIZE uses the same lookup as IMAGE but returns the page's native size as
                        // "WxH" without rendering anything.
                        long piece_id = long.Parse(variables["piece"]);
                        int pagenumber = int.Parse(variables["page"]);
                        if (PlayListManager.getCurrentFile().piece_id == piece_id)
                        {
                            var page_size = PlayListManager.getCurrentFile().getPageSize(pagenumber);
                            DebugPrinter.printToConsole("Piece FROM PL:" + page_size.Width + "x" + page_size.Height);
                            return page_size.Width + "x" + page_size.Height;
                        }
                        else
                        {
                            Piece piece = Piece.getPiece(piece_id);
                            if (piece == null) return "";
                            var files = piece.getFiles(PieceFile.type_sheetmusic);
                            if (files.Count == 0) return "";
                            FileRecord file_record = files[0].getFile();
                            if (file_record == null) return "";
                            MFile file = new PDF_MFile(file_record.path, piece_id);
                            if (file == null) return "";
                            var page_size = file.getPageSize(pagenumber);
                            DebugPrinter.printToConsole("Piece LOADED:" + page_size.Width + "x" + page_size.Height);
                            return page_size.Width + "x" + page_size.Height;
                        }
                    }
                    else if (function == "ROTATE")
                    {
                        int rotation = int.Parse(variables["rotation"]);
                        // The display page number counts from 1; subtracting 1 gives the 0-based
                        // position that PageOrder.getPageOrder_Page maps to the file's internal
                        // page, which can differ when pages are reordered.
                        int display_mode_page_number = DisplayMode.currentMode().getPageNumber();
                        int intern_page_number = PageOrder.getPageOrder_Page(PlayListManager.getCurrentFile().piece_id, display_mode_page_number - 1, true);
                        // rotatePage's boolean result is reported as "DONE" or "ERROR"; the
                        // rotation value is passed through unchecked.
                        if (PlayListManager.getCurrentFile().rotatePage(intern_page_number, rotation))
                        {
                            return "DONE";
                        }
                        else
                        {
                            return "ERROR";
                        }

                    }
                }
                else if (function_type == "DISPLAYMODE")
                {
                    // Only PAGECOUNTSTEP is supported; every other function returns "".
                    if (variables["function"].ToUpper() == "PAGECOUNTSTEP")
                    {
                        int result = DisplayMode.currentMode().getPageCountStep();
                        return result + "";
                    }
                    else
                    {
                        return "";
                    }

                }


                else if (function_type == "SOUNDRECORDER")
                {
                    String result = "";
                    String function = variables["function"].ToUpper();
                    // Unknown sound recorder functions return "" because result starts empty and
                    // only the listed functions assign it.
                    if (function == "SAVE")
                    {
                        SoundRecorder.getInstance().Save(variables["name"]);
                        result = "OK";
                    }
                    else if (function == "STATE")
                    {
                        result = SoundRecorder.getInstance().GetState();
                    }
                    else if (function == "DURATION")
                    {
                        int duration = SoundRecorder.getInstance().getDuration();
                        result = duration + "";
                    }
                    return result;

                }
                else if (function_type == "MIDI")
                {
                    // Port lists are serialised to JSON with Newtonsoft; selecting a port takes
                    // its id in "value", and reading the selection returns that id.
                    String function = variables["function"].ToUpper();
                    if (function == "LIST_INPUTS")
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MIDIFunctions.getInputs());
                    }
                    else if (function == "LIST_OUTPUTS")
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MIDIFunctions.getOutputs());
                    }
                    else if (function == "SELECTED_INPUT")
                    {
                        // With "value" present this sets the input port; without it this reads the
                        // current one and returns "" when none is selected.
                        if (variables.ContainsKey("value"))
                        {
                            MIDIFunctions.setInput(variables["value"]);
                            return "OK";
                        }
                        else
                        {
                            IMidiPortDetails detail = MIDIFunctions.getInput();
                            if (detail != null) return detail.Id;
                            return "";
                        }
                    }
                    else if (function == "SELECTED_OUTPUT")
                    {
                        if (variables.ContainsKey("value"))
                        {
                            MIDIFunctions.setOutput(variables["value"]);
                            return "OK";
                        }
                        else
                        {
                            return MIDIFunctions.getOutput().Id;
                        }
                    }
                    else if (function == "WAIT_FOR_EVENT")
                    {
                        // Waiting for a MIDI event is a three-step protocol: "start" arms it,
                        // "get" is polled for the captured event, and "stop" ends it; any other
                        // value falls through to null.
                        if (variables["value"] == "start")
                        {
                            MIDIFunctions.startWaitForMidiEvent();
                            return "OK";
                        }
                        else if (variables["value"] == "get")
                        {
                            return MIDIFunctions.getWaitForMidiEvent();
                        }
                        else if (variables["value"] == "stop")
                        {
                            MIDIFunctions.stopWaitForMidiEvent();
                            return "OK";
                        }
                    }
                }
                else if (function_type == "MUSICPLAYER")
                {
                    // Unknown music player functions return "" because result starts empty.
                    String result = "";
                    String function = variables["function"].ToUpper();
                    if (function == "POSITION")
                    {
                        if (variables.ContainsKey("value"))
                        {
                            // Parameters are already URL-decoded once while parsing; this decodes
                            // again, so a value the page encoded twice still arrives as plain
                            // digits.
                            int position = int.Parse(WebUtility.UrlDecode(variables["value"]));
                            MusicReader_Common.MEDIA.MusicPlayer.getInstance().setPosition(position);
                            result = "OK";
                        }
                        else
                        {
                            int position = MusicReader_Common.MEDIA.MusicPlayer.getInstance().getPosition();
                            result = position + "";
                        }
                    }
                    else if (function == "DURATION")
                    {
                        int duration = MusicReader_Common.MEDIA.MusicPlayer.getInstance().getDuration();
                        result = duration + "";
                    }
                    else if (function == "STATE")
                    {
                        result = MusicReader_Common.MEDIA.MusicPlayer.getInstance().getState();
                    }
                    else if (function == "SONG")
                    {
                        if (variables.ContainsKey("value"))
                        {
                            // The song id is decoded twice more on top of the decode done while
                            // parsing, three passes in all, before being parsed as a long.
                            long song_id = long.Parse(WebUtility.UrlDecode(WebUtility.UrlDecode(variables["value"])));
                            MusicReader_Common.MEDIA.MusicPlayer.getInstance().setSong(song_id);
                            result = "OK";
                        }
                        else
                        {
                            long song_id = MusicReader_Common.MEDIA.MusicPlayer.getInstance().getSong();
                            result = song_id + "";
                        }
                    }
                    return result;
                }


                else if (function_type == "OAUTH")
                {
                    // OAuth is not started again while a background authentication is running, yet
                    // "done" is returned in both cases.
                    if (!AuthenticationHandler.isBackgroundAuth()) AuthenticationHandler.startOAuthAuthentication(variables["url"]);
                    return "done";
                }
                else if (function_type == "OAUTH_COMPATIBLE")
                {
                    // Reports "true" when the device has the PC system feature or any of the
                    // listed browser packages is installed, and "false" otherwise.
                    var pm = MRActivity.instance.ApplicationContext.PackageManager;
                    if (
                        pm.HasSystemFeature(Android.Content.PM.PackageManager.FeaturePc)
                        || isPackageInstalled("com.android.chrome", pm)
                        || isPackageInstalled("org.mozilla.firefox", pm)
                        || isPackageInstalled("com.microsoft.emmx", pm)
                        || isPackageInstalled("com.opera.mini.native", pm)
                        || isPackageInstalled("com.opera.touch", pm)
                        )
                    {
                        return "true";
                    }
                    else
                    {
                        return "false";
                    }
                }
                else if (function_type == "AUTH")
                {
                    String function = variables["function"].ToUpper();
                    if (function == "AWS_CONFIG")
                    {
                        Dictionary<String, String> config_data = new Dictionary<String, String>();
                        config_data.Add("awsAccessKeyId", Settings.getString(Settings.aws_accessKeyId_string));
                        config_data.Add("awsSecretAccessKey", Settings.getString(Settings.aws_secretAccessKey_string));
                        config_data.Add("token", Settings.getString(Settings.aws_sessionToken_string));
                        config_data.Add("user_id", Settings.getString(Settings.aws_identityId_string));
                        config_data.Add("expiration", Settings.getString(Settings.aws_expireTime_string));
                        config_data.Add("loginCredentials", Settings.getString(Settings.aws_loginCredentials_string));
                        config_data.Add("loginType", Settings.getString(Settings.login_type_string));
                        config_data.Add("name", Settings.getString(Settings.user_name_string));
                        config_data.Add("email", Settings.getString(Settings.user_email_string));
                        return Newtonsoft.Json.JsonConvert.SerializeObject(config_data);
                    }
                    else if (function == "MAIL_NAME")
                    {
                        return AuthenticationHandler.downloadTextFile(FolderConfig.getOutsideURL("https://www.account-service.example/account/getAccountInfo.php?get=mail_name&identityId=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_identityId_string)) + "&accessKeyId=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_accessKeyId_string)) + "&secretAccessKey=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_secretAccessKey_string)) + "&expireTime=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_expireTime_string)) + "&sessionToken=" + WebUtility.UrlEncode(Settings.getString(Settings.aws_sessionToken_string))));
                    }
                }
                else if (function_type == "LASTSYNCTIMESTAMP")
                {
                    // A new SyncClient is built over the shared SQLite connection on each call,
                    // only to read the last completed sync time.
                    SyncClient sync = new SyncClient(new Safe_SqliteDbSyncProvider(DatabaseAccess.sqlite));

                    // Converts the DateTime to whole seconds since 1970-01-01, dropping the
                    // fractional part. Example: a sync one day after that date gives "86400".
                    long result = (long)(sync.getLastCompletedSync() - new DateTime(1970, 1, 1)).TotalSeconds;
                    return result + "";
                }
                else if (function_type == "APPVERSION")
                {
                    // Any comma in the version's string form becomes a dot, so a version that the
                    // current culture prints as "5,2" reaches the page as "5.2".
                    return (MusicReaderApp.version + "").Replace(",", ".");
                }
                else if (function_type == "ALTELORDIRECT")
                {
                    // Commands that only trigger work (STARTSCAN, STOPSCAN, CONNECT, DISCONNECT)
                    // and unknown functions all answer "done"; only the two device lists return
                    // data.
                    String function = variables["function"].ToUpper();
                    AlteLorDirect altelor = AlteLorDirect.getInstance();
                    if (function == "STARTSCAN")
                    {
                        altelor.startScan();
                    }
                    else if (function == "STOPSCAN")
                    {
                        altelor.stopScan();
                    }
                    else if (function == "DETECTED_DEVICES")
                    {
                        return altelor.getDiscoveredAlteLors();
                    }
                    else if (function == "CONNECTED_DEVICES")
                    {
                        return altelor.getConnectedAlteLors();
                    }
                    else if (function == "CONNECT")
                    {
                        altelor.connectToAlteLor(variables["id"], variables["name"]);
                    }
                    else if (function == "DISCONNECT")
                    {
                        altelor.disconnectAlteLor(variables["id"], variables["name"]);
                    }
                    // Reached by every ALTELORDIRECT function that did not return a device list,
                    // including unrecognised ones.
                    return "done";


                }
                else if (function_type == "CLOUD_STORAGE")
                {
                    // The storage object is chosen by the "service" parameter; HASCONFIGURATION,
                    // SETUP and UNLINK are handled before "path" is read, so only the other
                    // functions need it.
                    String function = variables["function"].ToUpper();
                    CloudStorage storage = CloudStorage.getCloudStorage(variables["service"]);
                    if (function == "HASCONFIGURATION")
                    {
                        return storage.hasConfiguration() ?? "";
                    }
                    else if (function == "SETUP")
                    {
                        storage.setup();
                        return "started";
                    }
                    else if (function == "UNLINK")
                    {
                        storage.unlink();
                        return "done";
                    }
                    // The remaining functions come in _REQUEST/_RESPONSE pairs: the request starts
                    // the work and returns "started", and the response is polled with the same
                    // path until it stops returning "".
                    String path = variables["path"];
                    if (function == "FILEFOLDERLIST_REQUEST")
                    {
                        storage.fileFolderList_Request(path);
                        return "started";
                    }
                    else if (function == "FILEFOLDERLIST_RESPONSE")
                    {
                        // A null list means the request has not produced a result, and it is
                        // reported as "".
                        FileFolderList file_list = storage.fileFolderList_Response(path);
                        if (file_list != null) return file_list.getJSON();
                        else return "";
                    }
                    else if (function == "DOWNLOAD_REQUEST")
                    {
                        storage.downloadPath_Request(path);
                        return "started";
                    }
                    else if (function == "DOWNLOAD_RESPONSE")
                    {
                        String file_downloaded = storage.downloadPath_Response(path);
                        if (file_downloaded != null) return file_downloaded;
                        else return "";
                    }
                }
                else if (function_type == "TAKE_PHOTO")
                {
                }
                else if (function_type == "SEND_LOG_FILES")
                {
                    return ZIPUtils.mailAllLogFiles(variables["identification"]);

                }
                else if (function_type == "SEND_DATABASE")
                {
                    return ZIPUtils.sendDBFile(variables["identification"]);

                }
                else if (function_type == "UPDATE_DATABASE")
                {
                    // When no transfer is needed the answer is "DONE" at once; otherwise the
                    // update starts in the background and the page polls UPDATE_DATABASE_PROGRESS.
                    if (DatabaseAccess.requiresUpdateTransfers())
                    {
                        MainThreadScheduler.schedule(() =>
                        {
                            // The Task wraps an async lambda, so it counts as finished at its
                            // first await; the real work, doUpdateTransfers after a 250 ms pause,
                            // continues afterwards and cannot be awaited through t.
                            Task t = new Task(async () =>
                            {
                                await Task.Delay(250);
                                DatabaseAccess.doUpdateTransfers();
                            });
                            t.Start();
                        });
                        return "STARTED";
                    }
                    else
                    {
                        return "DONE";
                    }


                }
                else if (function_type == "UPDATE_DATABASE_PROGRESS")
                {
                    // Returns the transfer progress as a plain number string, for example "45".
                    int result = DatabaseAccess.getTransferProcessPercentage();
                    return result + "";
                }
                else if (function_type == "FILE_UPLOAD_WINDOWS")
                {
                }
                else if (function_type == "METRONOME_BEEP_START")
                {
                    // The invariant culture makes "440.5" parse the same on devices whose locale
                    // uses a decimal comma.
                    double frequency = Double.Parse(variables["frequency"], CultureInfo.InvariantCulture);
                    Tuner.instance().StartBeep(frequency);
                    return "DONE";
                }
                else if (function_type == "METRONOME_BEEP_STOP")
                {
                    Tuner.instance().StopBeep();
                    return "DONE";
                }
                else if (function_type == "BLOCK_POPUP_CLOSE")
                {
                    // Only the exact value "yes" enables blocking; any other value of "on" turns
                    // it off.
                    BrowserWindow.Instance().GetBrowser().setBlockPopupClose(variables["on"] == "yes");
                    return "DONE";
                }
                else if (function_type == "ENABLE_DB_UPDATE")
                {
                    // Sets a static flag on SyncClient; it is never cleared by this method.
                    SqlSync.SyncClient.updateStrokeFormat = true;
                    return "DONE";
                }
                else if (function_type == "LOGOUT")
                {
                    // Logout clears every stored account and session setting and resets quick test
                    // mode to 0 before switching the UI, so the homepage opens without a session.
                    Settings.removeSetting(Settings.aws_accessKeyId_string);
                    Settings.removeSetting(Settings.aws_expireTime_string);
                    Settings.removeSetting(Settings.aws_identityId_string);
                    Settings.removeSetting(Settings.aws_loginCredentials_string);
                    Settings.removeSetting(Settings.aws_secretAccessKey_string);
                    Settings.removeSetting(Settings.aws_sessionToken_string);
                    Settings.removeSetting(Settings.user_email_string);
                    Settings.removeSetting(Settings.user_name_string);
                    Settings.removeSetting(Settings.website_session);
                    Settings.setInt(Settings.app_quick_test_mode_int, 0);

                    // The UI steps run in order: hide the authentication window, set the
                    // full-screen page, then await opening the homepage before switching to
                    // full-screen display mode.
                    MainThreadScheduler.schedule(async () =>
                    {
                        AuthenticationWindow.Instance().hideBrowser();
                        BrowserWindow.Instance().setPage(AbstractBrowserWindow.display_fullscreen, null);
                        await BrowserWindow.Instance().openURL(FolderConfig.getBrowserHomepage());
                        await BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_fullscreen, null);

                    });

                    return "DONE";
                }
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("callFunction Exception:" + e.Message + "-" + e.StackTrace);
            }
            // Reached by unknown command names, branches that did not return a value and any
            // caught exception; JavaScript sees null in every such case.
            return null;
        }

        /// <summary>
        /// Returns true when either the package info or the application info for the name can be
        /// found; a NameNotFoundException from both lookups gives false, and any other exception
        /// propagates to callFunction.
        /// </summary>
        private bool isPackageInstalled(string packagename, Android.Content.PM.PackageManager packageManager)
        {
            try
            {
                // Flag 0 requests no optional details; only whether the lookup throws matters
                // here.
                packageManager.GetPackageInfo(packagename, 0);
                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException e)
            {

            }
            // Second attempt through the application info, so a package found by either lookup
            // counts as installed.
            try
            {
                packageManager.GetApplicationInfo(packagename, 0);
                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException e)
            {

            }
            return false;
        }
        [Export]
        [JavascriptInterface]
        public String openInExternalBrowser(string url)
        {
            // Hands the URL to the system as an ACTION_VIEW intent, which opens it outside the
            // WebView in whatever app handles that URI; "started" only means the intent was sent.
            Intent br_intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            MRActivity.instance.StartActivity(br_intent);
            return "started";
        }
        [Export]
        [JavascriptInterface]
        public void logInformation(String line)
        {
            // The "#wv#" prefix marks lines that came from page script so they can be told apart
            // from native log output.
            DebugPrinter.printToConsole("#wv#" + line);
        }
    }

}

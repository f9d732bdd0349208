/*
 * Serves an embedded local web server's requests: handleRequest wraps handleRequest_, so any
 * exception thrown while handling becomes a logged error response. handleRequest_ tests the URL
 * against a chain of path prefixes. Each matching branch either drives the app (opening pieces,
 * pages, bookmarks, key presses), reports player state, proxies remote downloads, or manages
 * symbol, plugin and document files. A request that matches no prefix, or whose branch finishes
 * without returning, drops to the final static-file lookup. The isInsideFolder check guards most
 * branches that build a path from the URL, and setMimeTypeFromName sets the content type for
 * served files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace EmbeddedWebServer {
	/// <summary>
	/// One instance handles many requests, so session_params keeps stored values from one request
	/// to the next.
	/// </summary>
	internal class MyRequestHandler : HttpRequestHandler {
		/// <summary>
		/// Supplies the extension-to-MIME lookup that setMimeTypeFromName uses.
		/// </summary>
		private ServerConfig config = new ServerConfig();

		private System.Security.Cryptography.HashAlgorithm algorithm =
			System.Security.Cryptography.MD5.Create();

		private string mime_texthtml = "text/html";
		private string mime_textcss = "text/css";
		private string mime_textjs = "text/javascript";
		/// <summary>
		/// Holds subtitle text for the help-video endpoint, keyed by generated IDs of the form
		/// "VTT_ID" plus a unique ID; entries last as long as this handler instance.
		/// </summary>
		private Dictionary<string, string> session_params = new Dictionary<string, string>();
		/// <summary>
		/// A character's position in this string is its 6-bit value; '=' sits at index 64, which
		/// base64Decode tests with "&lt; 64" to spot padding.
		/// </summary>
		private string CODES = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";
		public MyRequestHandler() {
		}

		/// <summary>
		/// Any exception from the dispatcher, including parse errors and missing parameter keys, is
		/// logged with its stack trace and answered through responseError instead of propagating to
		/// the server.
		/// </summary>
		public Stream handleRequest(string type, string url, Dictionary<string, string> parameters, Dictionary<string, string> cookies) {
			try {
				return handleRequest_(type,url,parameters,cookies);
			} catch(Exception ex) {
				MusicReader5.DebugPrinter.printToConsole("HandleRequest:" + ex.Message + "-" + ex.StackTrace);
				Response response = new Response();
				return response.responseError(ex);
			}
		}

		/// <summary>
		/// Branch order matters because every test is a StartsWith on the raw URL. The c1, c2 and
		/// c3 timestamps are taken but not read afterwards.
		/// </summary>
		public Stream handleRequest_(string type, string url, Dictionary<string, string> parameters,
						   Dictionary<string, string> cookies) {
			long c1 = MusicReader5_DB.DatabaseAccess.currentTimeMillis();
			Response response = new Response();
			// Empty segments are dropped, so "/OPEN/42/3" gives ["OPEN","42","3"] and urlParts[1]
			// is always the first segment after the prefix.
			string[] urlParts = url.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
			if (url.StartsWith("/OPEN/")) {
				// If the browser overlay is on top, its hide is queued from inside another
				// main-thread callback rather than run directly.
				if(MusicReader5.BrowserWindow.Instance().isVisibleOnTop()){
					MusicReader5.MainThreadScheduler.schedule(() => {
						MusicReader5.MainThreadScheduler.schedule(() => {
							MusicReader5.BrowserWindow.Instance().hideBrowser();
						});
					});
				}
				MusicReader5.AppControl.resumeFor(MusicReader5.AppControl.resumeTime);
				// Parsing and re-printing normalises the ID, so "007" is logged as "7"; a
				// non-numeric segment throws, and the wrapper turns that into an error response.
				string pieceID = "" + long.Parse(urlParts[1]);
				MusicReader5.DebugPrinter.printToConsole("Open Piece ID:" + pieceID);
				MusicReader5.DisplayMode.loadPieceID = long.Parse(urlParts[1]);
				// An optional third segment, as in "/OPEN/42/3", also requests page 3.
				if(urlParts.Length>2){
					MusicReader5.DisplayMode.switchPageNumber = int.Parse(urlParts[2]);
				}
				response.setContentType(mime_texthtml);
				response.addContent("Loaded");
				return response.responseOk(false);
			} else if (url.StartsWith("/TOPAGE/")) {
				// The last segment is taken as the page, so "/TOPAGE/x/5" opens page 5.
				int page = int.Parse(urlParts[urlParts.Length - 1]);
				MusicReader5.DebugPrinter.printToConsole("Open Page:" + page);				
				// This runs on the main thread. When the browser covers the view, the page is
				// stored for the display mode to pick up and the browser is hidden; otherwise the
				// current mode jumps straight to the page.
				MusicReader5.MainThreadScheduler.schedule(() => {
					if(MusicReader5.BrowserWindow.Instance().isVisibleOnTop()){
						MusicReader5.DisplayMode.switchPageNumber = page;
						MusicReader5.BrowserWindow.Instance().hideBrowser();
					}else{
						MusicReader5.DisplayMode.currentMode().toPage(page);
					};
				});
				response.setContentType(mime_texthtml);
				response.addContent("Loaded");
				return response.responseOk(false);
			}else if (url.StartsWith("/TOBOOKMARK/")) {
				long bkID = long.Parse(urlParts[1]);
				MusicReader5.DebugPrinter.printToConsole("Open Bookmark" + bkID);
				MusicReader5_DB.Bookmark bk = MusicReader5_DB.Bookmark.getBookmark(bkID);
				// An unknown bookmark ID gives a not-found response, and the browser stays
				// visible.
				if(bk==null){
					return response.responseNotFound(url);
				}else{
					bk.goToBookmark();
					MusicReader5.BrowserWindow.Instance().hideBrowser();
					response.setContentType(mime_texthtml);
					response.addContent("Loaded");
					return response.responseOk(false);
				}
			}else if (url.StartsWith("/LIST_STORE_MODULES/")) {
				// Fetches the remote module list synchronously. The app version is formatted with
				// the invariant culture, so the decimal separator is always '.', whatever the
				// locale.
				string list = MusicReader5.AuthenticationHandler.downloadTextFile(MusicReader5.FolderConfig.getOutsideURL("https://modules.example/account/moduleAccess.php?action=list&app_version="+MusicReader5.MusicReaderApp.version.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				response.addContent(list);
				return response.responseOk(false);
			}else if (url.StartsWith("/functions/help_video_webvtt_cacher.php")) {
				// This is a two-step exchange: a request carrying webvtt_data stores the text and
				// returns a key, and a later request with webvtt_id=key gets it back as text/vtt.
				// An unknown key throws, which ends in an error response. A request with neither
				// parameter gets an empty OK.
				if (parameters.ContainsKey("webvtt_id")) {
					var content = session_params[parameters["webvtt_id"]];
					response.addContent(content);
					response.setContentType("text/vtt");
				}else if(parameters.ContainsKey("webvtt_data")){
					var key = "VTT_ID"+MusicReader5_DB.DatabaseAccess.generateUniqueID();
					// The data is URL-decoded twice before it is stored.
					session_params.Add(key,System.Net.WebUtility.UrlDecode(System.Net.WebUtility.UrlDecode(parameters["webvtt_data"])));
					response.addContent(key);
				}
				return response.responseOk(false);
			}else if (url.StartsWith("/INSTALLED_MODULE_FILES/")) {
				string files = MusicReader_Common_UWP.COMMON.MenuConfig.getInstalledModuleFiles(urlParts[1]);
				response.addContent(files);
				return response.responseOk(false);
			}else if (url.StartsWith("/DOWNLOAD_MODULE/")) {
				string product_id = urlParts[1];
				string command = "id="+System.Net.WebUtility.UrlEncode(product_id);
				// With quick-test mode at its default of 0, the stored account credential settings
				// are appended as URL-encoded query fields. In any other mode, only the product id
				// is sent.
				if(MusicReader_Common.COMMON.UTILS.Settings.getInt(
					MusicReader_Common.COMMON.UTILS.Settings.app_quick_test_mode_int,0)==0){
					command += "&accessKeyId="+System.Net.WebUtility.UrlEncode(
						MusicReader_Common.COMMON.UTILS.Settings.getString(
							MusicReader_Common.COMMON.UTILS.Settings.aws_accessKeyId_string,""));
					command += "&secretAccessKey="+System.Net.WebUtility.UrlEncode(
						MusicReader_Common.COMMON.UTILS.Settings.getString(
							MusicReader_Common.COMMON.UTILS.Settings.aws_secretAccessKey_string,""));
					command += "&sessionToken="+System.Net.WebUtility.UrlEncode(
						MusicReader_Common.COMMON.UTILS.Settings.getString(
							MusicReader_Common.COMMON.UTILS.Settings.aws_sessionToken_string,""));
					command += "&identityId="+System.Net.WebUtility.UrlEncode(
						MusicReader_Common.COMMON.UTILS.Settings.getString(
							MusicReader_Common.COMMON.UTILS.Settings.aws_identityId_string,""));
					command += "&expireTime="+System.Net.WebUtility.UrlEncode(
						MusicReader_Common.COMMON.UTILS.Settings.getString(
							MusicReader_Common.COMMON.UTILS.Settings.aws_expireTime_string,""));
				}
				// Whatever text the remote download action returns is passed back to the caller
				// unchanged.
				string result = MusicReader5.AuthenticationHandler.downloadTextFile(
					MusicReader5.FolderConfig.getOutsideURL("https://modules.example/account/moduleAccess.php?action=download&"+command+"&app_version="+MusicReader5.MusicReaderApp.version.ToString(System.Globalization.CultureInfo.InvariantCulture)));				
				response.addContent(result);
				return response.responseOk(false);
			} else if (url.StartsWith("/DOWNLOAD_URL/")) {
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL:" + url + "-" + urlParts.Length);
				string load_url = System.Net.WebUtility.UrlDecode(urlParts[1]);
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL1:" + load_url);
				var client = new System.Net.Http.HttpClient();
				var task_1 =  client.GetAsync(new Uri(load_url));			
				task_1.Wait();
				System.Net.Http.HttpResponseMessage result = task_1.Result;			
				// Both the Content-Type header and ContentLength must be present on the remote
				// reply; a missing one throws here or at ContentLength.Value.
				response.setContentType(result.Content.Headers.ContentType.ToString());
				if(result.Content.Headers.ContentDisposition!=null){
					response.contentDisposition = "" + result.Content.Headers.ContentDisposition;
				}
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL2");
				long totalBytes = result.Content.Headers.ContentLength.Value;
				var task_2 = result.Content.ReadAsStreamAsync();
				task_2.Wait(); 
				Stream content = task_2.Result;
				// The remote stream is handed to the response unread, together with its declared
				// length.
				response.setStreamContent(content, totalBytes);
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL3");
				return response.responseOk(false);
			} else if (url.StartsWith("/BROWSER_DOWNLOAD_URL/")) {
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL:" + url + "-" + urlParts.Length);
				string load_url = System.Net.WebUtility.UrlDecode(urlParts[1]);
				MusicReader5.DebugPrinter.printToConsole("DOWNLOAD URL1:" + load_url);
				System.Threading.Tasks.Task.Run(async () => {
					using (var client = new System.Net.Http.HttpClient()) {
						var response = await client.GetAsync(new Uri(load_url), System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
						string filename = "default_filename" + MusicReader5_DB.DatabaseAccess.generateUniqueID();
						string[] strs = load_url.Split('/');						
						if(strs[strs.Length-1].Contains("=")){
							strs = strs[strs.Length-1].Split('=');
						}
						if(strs[strs.Length-1].Contains(".")){
							filename = strs[strs.Length-1];
						}
						filename = Path.GetFileName(response.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? filename);

						// Get the file path for the downloaded file
						var filePath = System.IO.Path.Combine(MusicReader5.FolderConfig.getTempFolder(), filename);
						using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 8192, true))
						{
							// Set to -1 when the server sends no length.
							long totalBytes = response.Content.Headers.ContentLength ?? -1L;
							var buffer = new byte[8192];
							long totalRead = 0;

							// Get the stream of the downloaded file
							using (var httpStream = await response.Content.ReadAsStreamAsync())
							{
								int bytesRead;
								int previousProgressPercentage = -1;
								while ((bytesRead = await httpStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
								{
									await fileStream.WriteAsync(buffer, 0, bytesRead);
									totalRead += bytesRead;

									// Print progress
									Console.WriteLine(totalBytes > 0 ? $"{totalRead} of {totalBytes} bytes downloaded." : $"{totalRead} bytes downloaded.");
									// This is integer percentage math in long: 4096 of 16384 bytes
									// gives 25. The browser is only called when the whole-number
									// percentage changes, which limits main-thread callbacks to
									// roughly one per percent.
									int progressPercentage = (int)Math.Floor((double)(100*totalRead / totalBytes));
									if(previousProgressPercentage!=progressPercentage){
										previousProgressPercentage = progressPercentage;
										MusicReader5.MainThreadScheduler.schedule(()=>{
											MusicReader5.BrowserWindow.Instance()
												.doJavascript("browserDownloadProgress("+progressPercentage+")");
										});
									}
								}
							}
						}
						// Sent after the loop so the page always ends at 100, even when the length
						// was unknown.
						MusicReader5.MainThreadScheduler.schedule(()=>{
							MusicReader5.BrowserWindow.Instance()
								.doJavascript("browserDownloadProgress(100)");
					    });
						// Records the saved path in the open-file list setting, which GET_FILE
						// later checks against. A list holding one empty string is treated as
						// empty and its slot reused. Otherwise the path is appended: ["a"] becomes
						// ["a", path], and the default empty array becomes [path].
						string[] command_files = MusicReader_Common.COMMON.UTILS.Settings.getStringArray(MusicReader_Common.COMMON.UTILS.Settings.open_file_list_command,new string[0]);
						if(command_files.Length==1 && command_files[0].Length==0){
							command_files[0] = filePath;
							MusicReader_Common.COMMON.UTILS.Settings.setStringArray(
						 		MusicReader_Common.COMMON.UTILS.Settings.open_file_list_command,command_files);
						}else{
							string[] strs2 = new string[command_files.Length+1];
							Array.Copy(command_files,strs2,command_files.Length);
							strs2[strs2.Length-1] = filePath;
							MusicReader_Common.COMMON.UTILS.Settings.setStringArray(
						 		MusicReader_Common.COMMON.UTILS.Settings.open_file_list_command,strs2);
						}			   
					}
				});
				return response.responseOk(false);
			} else if (url.StartsWith("/PLUGINS/")) {
				// The leading slash is removed, the rest decoded and resolved under the app's
				// folders, then normalised. The result must start with the full plugin folder plus
				// a separator; anything resolving elsewhere, for example through "..", gets
				// not-found.
				string local_path = MusicReader5.FolderConfig.getAbsolutePath(System.Net.WebUtility.UrlDecode(url.Substring(1)));
				local_path = Path.GetFullPath(local_path);
				if (!local_path.StartsWith(Path.GetFullPath(MusicReader5.FolderConfig.getAbsolutePath(MusicReader_Common_UWP.COMMON.MenuConfig.plugin_pathname)) + Path.DirectorySeparatorChar)) {
					return response.responseNotFound(url);
				}
				// If either validator key is present, 304 is returned without comparing any date
				// or tag, so a client holding any cached copy keeps it.
				if (parameters.ContainsKey("If-Modified-Since") || parameters.ContainsKey("If-None-Match")) {
					MusicReader5.DebugPrinter.printToConsole("Not Modified:" + url);
					return response.responseNotModified();
				}
				if (File.Exists(local_path)) {
					setMimeTypeFromName(local_path, response);

					// The whole plugin file is read into memory before it is sent.
					BinaryReader reader = new BinaryReader(File.Open(local_path, FileMode.Open, FileAccess.Read));
					Byte[] lb = new Byte[reader.BaseStream.Length];

					reader.Read(lb, 0, Convert.ToInt32(reader.BaseStream.Length));
					response.setBinaryContent(lb);
					reader.Close();
					return response.responseOk(true);
				} else {
					return response.responseNotFound(url);
				}
			} else if (url.StartsWith("/CHECKLOGIN/")) {
				// Blocks on the credential check. On failure, it starts authentication using the
				// page and action parameters and replies not-found, so the caller can tell a
				// missing login from success.
				Task<bool> login_task = MusicReader5_DB.DatabaseAccess.checkLoginCredentials();
				login_task.Wait();
				if(login_task.Result){
					return response.responseOk(false);
				}else{
					MusicReader5.AuthenticationHandler.startAuthentication(parameters["page"],parameters["action"],null,null,null);
					return response.responseNotFound(url);
				}
			}else if (url.StartsWith("/STARTLOGIN/")) {
				// All five parameters are required; only the email is URL-decoded.
				MusicReader5.AuthenticationHandler.startAuthentication(parameters["page"],parameters["action"],
					parameters["loginType"],parameters["accountAction"],
					System.Net.WebUtility.UrlDecode(parameters["email"]));
				return response.responseOk(false);
			}else if (url.StartsWith("/SYMBOLS/")) {
				// Lists one level of subfolders under the symbol folder, one line per file. For
				// example, "<symbols>/Notes/quarter.png" becomes "Notes/quarter" before
				// convertToRemote. Files directly in the symbol folder are skipped because
				// Directory.Exists is false for them.
				string symbol_folder = MusicReader5.FolderConfig.getSymbolFolder();
				string result = "";
				foreach (string symbol_type_folder in Directory.GetFileSystemEntries(symbol_folder)) {
					if(Directory.Exists(symbol_type_folder)){
						foreach (string symbol_file in Directory.GetFileSystemEntries(symbol_type_folder)) {
							result += MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToRemote(symbol_file.Replace(symbol_folder,"").Substring(1).Replace(".png",""))+"\n";
						}
					}
				}
				response.addContent(result);
				return response.responseOk(false);
			}else if (url.StartsWith("/SETSYMBOL/")) {
				// The symbol name comes from the URL, with ".png" appended unless it already ends
				// that way (checked case-insensitively). The final path must stay inside the
				// symbol folder.
				var symbol = System.Net.WebUtility.UrlDecode(url.Replace("/SETSYMBOL/",""));
				string pngext = ".png";
				if(!symbol.ToLower().EndsWith(pngext))symbol += pngext;
				var file_full_path = System.IO.Path.Combine(MusicReader5.FolderConfig.getSymbolFolder(), symbol);
				if (!isInsideFolder(MusicReader5.FolderConfig.getSymbolFolder(), file_full_path)) {
					return response.responseNotFound(url);
				}
				// The uploaded temp file holds a twice URL-encoded data URL such as
				// "data:image/png;base64,...". The part after the first comma is the base64
				// payload. Spaces are turned back into '+' because URL-decoding turns '+' into
				// spaces.
				byte[] bytes = System.Convert.FromBase64String(System.Net.WebUtility.UrlDecode(
					System.Net.WebUtility.UrlDecode(File.OpenText(parameters["temp_file_content"]).ReadToEnd())).
				 	Split(',')[1].Replace(' ', '+'));

				var split_chars = new char[]{'/', '\\'};
				var splitted = file_full_path.Split(split_chars);

				// The parent folder is found by removing the last path segment's text and
				// collapsing doubled separators, then created if it is missing.
				var directory_file_path = file_full_path.Replace(splitted[splitted.Length-1], "").Replace("//", "").Replace("\\\\", "");
				if (!System.IO.Directory.Exists(directory_file_path)) {
					System.IO.Directory.CreateDirectory(directory_file_path);
				}

				FileStream fs = System.IO.File.Open(file_full_path, FileMode.Create, FileAccess.Write);
				fs.Write(bytes, 0, bytes.Length);
				fs.Flush();
				fs.Dispose();
				return response.responseOk(false);
			}else if (url.StartsWith("/GETSYMBOL/")) {
				try{
					// Eleven is the length of "/GETSYMBOL/". Backslashes become slashes and
					// leading slashes are stripped, so Path.Combine treats the name as relative
					// instead of rooted.
					string symbol = System.Net.WebUtility.UrlDecode(url.Substring(11));

					symbol = symbol.Replace("\\", "/");
					while(symbol.StartsWith("\\") || symbol.StartsWith("/")){
						symbol = symbol.Substring(1);
					}
					MusicReader5.DebugPrinter.printToConsole("Get Symbol:" + symbol);
					string pngext = ".png";
					if(!symbol.ToLower().EndsWith(pngext)) symbol += pngext;

					string symbol_path = "";
					string symbol_base = "";

					// URLs naming "InsertedSymbols" anywhere after the first character are
					// resolved against the root document folder; all others use the symbol folder.
					if(url.IndexOf("InsertedSymbols")>0){
						symbol_base = MusicReader5.FolderConfig.getRootDocumentFolder();
					}else {
						symbol_base = MusicReader5.FolderConfig.getSymbolFolder();
					}
					symbol_path = System.IO.Path.Combine(symbol_base,symbol);
					if(!isInsideFolder(symbol_base, symbol_path)){
						return response.responseNotFound(url);
					}

					BinaryReader reader = new BinaryReader(File.Open(symbol_path, FileMode.Open, FileAccess.Read));
					Byte[] lb = new Byte[reader.BaseStream.Length];

					reader.Read(lb, 0, Convert.ToInt32(reader.BaseStream.Length));

					response.setBinaryContent(lb);
					reader.Close();
					return response.responseOk(false);
				}catch(Exception ex){
					// After logging, control leaves this branch and continues to the static-file
					// lookup at the end.
					MusicReader5.DebugPrinter.printToConsole("Error:" + ex.Message);
				}
			} else if (url.StartsWith("/DELETESYMBOL/")) {
				string symbol = System.Net.WebUtility.UrlDecode(url.Replace("/DELETESYMBOL/",""));
				MusicReader5.DebugPrinter.printToConsole("DELETE Symbol:" + symbol);
				// ".png" is always appended here, unlike in SETSYMBOL. File.Delete raises no error
				// when the file does not exist.
				string delete_symbol_path = System.IO.Path.Combine(MusicReader5.FolderConfig.getSymbolFolder(), symbol+".png");
				if (!isInsideFolder(MusicReader5.FolderConfig.getSymbolFolder(), delete_symbol_path)) {
					return response.responseNotFound(url);
				}
				System.IO.File.Delete(delete_symbol_path);
				return response.responseOk(false);
			} else if (url.StartsWith("/SELECTSYMBOL/")) {
				// Copies the chosen symbol into the used-symbols folder under a millisecond
				// timestamp name and registers it as a FileRecord. That record's id is then stored
				// as the current annotation symbol setting.
				string symbol = System.Net.WebUtility.UrlDecode(url.Replace("/SELECTSYMBOL/",""));
                symbol = MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToRemote(symbol);
				MusicReader5.DebugPrinter.printToConsole("SELECT Symbol:" + symbol);
				string symbol_path = System.IO.Path.Combine(
					MusicReader5.FolderConfig.getSymbolFolder(),symbol+".png");
				if (!isInsideFolder(MusicReader5.FolderConfig.getSymbolFolder(), symbol_path)) {
					return response.responseNotFound(url);
				}
				var destinationFolder = MusicReader5.FolderConfig.getSymbolUsedFolder();

                var destinationPath = System.IO.Path.Combine(destinationFolder, MusicReader5_DB.DatabaseAccess.currentTimeMillis() + ".png");
                // Builds the record's path relative to the root document folder: root "C:\Docs"
                // and destination "C:\Docs\Used\12345.png" give "Used\12345.png".
                var localPath = destinationPath.Replace(MusicReader5.FolderConfig.getRootDocumentFolder()+System.IO.Path.DirectorySeparatorChar,"");
                System.IO.Stream fileToRead = System.IO.File.Open(symbol_path, FileMode.Open, FileAccess.Read);
                // CreateNew throws if a file with the same timestamp name already exists.
                System.IO.Stream fileToWrite = System.IO.File.Open(destinationPath, FileMode.CreateNew, FileAccess.Write);
				var data = MusicReader_Common.COMMON.UTILS.FileManagerUtils.ReadToEnd(fileToRead);
				fileToWrite.Write(data,0,data.Length);
				fileToWrite.Flush();
				fileToWrite.Close();
				fileToWrite.Dispose();
				MusicReader5_DB.FileRecord newReg = new MusicReader5_DB.FileRecord(localPath,"png");

				MusicReader_Common.COMMON.UTILS.Settings.setLong(
					MusicReader_Common.COMMON.UTILS.Settings.annotation_symbol_id_long, newReg.id);

				return response.responseOk(false);
			} else if (url.StartsWith("/METRONOME_RUNNING/")) {
				// This status endpoint and the ones after it answer with the plain text "1" or
				// "0", or with a number of seconds.
				if(MusicReader_Common.MEDIA.Metronome.instance().isRunning()){
					response.addContent("1");
				}else{
					response.addContent("0");
				}
				return response.responseOk(false);
			} else if (url.StartsWith("/TUNER_RUNNING/")) {
				if(MusicReader_Common.MEDIA.Tuner.instance().isRunning()){
					response.addContent("1");
				}else{
					response.addContent("0");
				}
				return response.responseOk(false);
			} else if (url.StartsWith("/AUTO_TURN_RUNNING/")) {
				if(COMMON.VIEW.DisplayMode.Controllers.AutomaticPageTurn.instance().isRunning()){
					response.addContent("1");
				}else{
					response.addContent("0");
				}
				return response.responseOk(false);
			} else if (url.StartsWith("/AUTO_TURN_REMAINING/")) {
				response.addContent(
					""+COMMON.VIEW.DisplayMode.Controllers.AutomaticPageTurn.
					instance().getRemainingSeconds());					
				return response.responseOk(false);
			} else if (url.StartsWith("/AUTO_TURN_PAUSED/")) {
				if(COMMON.VIEW.DisplayMode.Controllers.AutomaticPageTurn.instance().isPaused()){
					response.addContent("1");
				}else{
					response.addContent("0");
				}
				return response.responseOk(false);
			} else if (url.StartsWith("/KEYPRESS/")) {
				// Key events are injected only while the browser is not on top. The code is parsed
				// as a short, cast to an XNA key, and pressed then released on the main thread.
				// While the browser is visible, the request falls through to the static-file
				// lookup.
				if(!MusicReader5.BrowserWindow.Instance().isVisibleOnTop()){
					MusicReader5.MainThreadScheduler.schedule(()=>{
						int code = short.Parse(urlParts[1]);
						MusicReader5.MainInterfaceScene.sharedInstance.KeyPressed((Microsoft.Xna.Framework.Input.Keys) code);
						MusicReader5.MainInterfaceScene.sharedInstance.KeyReleased((Microsoft.Xna.Framework.Input.Keys) code);
					});
					return response.responseOk(false);
				}
			//NON METADATA FILE MANAGING
			}else if (url.StartsWith("/GET_FILE/")) {
				// A path exactly equal to an entry in the open-file list is streamed directly,
				// preferring a stream already held in opened_files. Other paths, with backslashes
				// turned into slashes, go through FileManagerUtils.getFileContent, and null from
				// it means not-found.
				string file_path = System.Net.WebUtility.UrlDecode(url.Replace("/GET_FILE/",""));

				string[] allowed_paths = MusicReader_Common.COMMON.UTILS.Settings.getStringArray(
					MusicReader_Common.COMMON.UTILS.Settings.open_file_list_command,null);
				if(allowed_paths!=null){
					foreach(string allowed_path in allowed_paths){
						if(allowed_path.Equals(file_path)){
							Stream content = null;
							if(MusicReader5.MusicReaderApp.opened_files!=null){
								if(MusicReader5.MusicReaderApp.opened_files.ContainsKey(file_path)){
									content = MusicReader5.MusicReaderApp.opened_files[file_path];
								}
							}
							if(content==null){
								content = System.IO.File.Open(file_path, FileMode.Open, FileAccess.Read);
							}
							response.setContentType(MimeMapping.MimeUtility.GetMimeMapping(file_path));
							response.setStreamContent(content, content.Length);
						 	return response.responseOk(false);
						}
					}
				}

                file_path = file_path.Replace("\\", "/");
				
				byte[] data = MusicReader_Common.COMMON.UTILS.FileManagerUtils.getFileContent(file_path);
				if(data!=null){
					response.setContentType(MimeMapping.MimeUtility.GetMimeMapping(file_path));
					response.setBinaryContent(data);
					return response.responseOk(false);
				}else{
					return response.responseNotFound(url);
				}
			}else if (url.StartsWith("/CHANGE_FILE/")) {
				// The temp_file_content, piece_id and action parameters must all exist, or the
				// lookup throws. "append" adds the uploaded file to the current playlist file, and
				// "replace" swaps one page. Any other action deletes the temp file and falls
				// through to the static-file lookup.
				string source_file = parameters["temp_file_content"];
				string piece_id = parameters["piece_id"];
				string action = parameters["action"];
				if(action.Equals("append")){//Button Add
					bool result = (MusicReader5.PlayListManager.getCurrentFile().appendFile(source_file));
					if(result){
						return response.responseOk(false);
					}else{
						return response.responseError(new Exception("Append file failed"));
					}
				}else if(action.Equals("replace")){//Button Replace
					int targetPage = int.Parse(parameters["target_page"]);
					int sourcePage = int.Parse(parameters["sourcePage"]);
					bool result = (MusicReader5.PlayListManager.getCurrentFile().replacePage(source_file,sourcePage,targetPage));
					if(result){
						return response.responseOk(false);
					}else{
						return response.responseError(new Exception("Replace page failed"));
					}
				}else{
					if (File.Exists(source_file)) {
						File.Delete(source_file);
					}
				}
			} else if (url.StartsWith("/UPLOAD/")) {
				// Places an uploaded temp file at a path relative to the root document folder. The
				// path must stay inside that folder, its directory is created if missing, and any
				// existing file is deleted first; a loaded file is only logged.
				string file_url = System.Net.WebUtility.UrlDecode(url.Replace("/UPLOAD/",""));
				var oriFile = file_url;
				file_url = System.IO.Path.Combine(MusicReader5.FolderConfig.getRootDocumentFolder(), file_url);
				if (!isInsideFolder(MusicReader5.FolderConfig.getRootDocumentFolder(), file_url)) {
					return response.responseNotFound(url);
				}

				var split_chars = new char[]{'/', '\\'};
				var splitted = file_url.Split(split_chars);

				var directory_file_path = file_url.Replace(splitted[splitted.Length-1], "").Replace("//", "").Replace("\\\\", "");

				if (!System.IO.Directory.Exists(directory_file_path)) {
					System.IO.Directory.CreateDirectory(directory_file_path);
				}

				if (System.IO.File.Exists(file_url)) {
					if(MusicReader5.PlayListManager.IsPathLoaded(oriFile)){
						MusicReader5.DebugPrinter.printToConsole("File is Loaded");
					}
					System.IO.File.Delete(file_url);
				}

				if (System.IO.File.Exists(parameters["temp_file_content"])) {
					System.IO.File.Move(parameters["temp_file_content"], file_url);
				}

				// The second check finds the temp file only if the move did not happen, and
				// removes it then.
				if (System.IO.File.Exists(parameters["temp_file_content"])) {
					System.IO.File.Delete(parameters["temp_file_content"]);
				}
				return response.responseOk(false);

			} else if (url.StartsWith("/DELETE/")) {
				string file_url = System.Net.WebUtility.UrlDecode(url.Replace("/DELETE/",""));
				MusicReader5.DebugPrinter.printToConsole("DELETE File:" + file_url);
				// Deleting requires the resolved path to stay inside the root document folder.
				string delete_path = System.IO.Path.Combine(MusicReader5.FolderConfig.getRootDocumentFolder(), file_url);
				if (!isInsideFolder(MusicReader5.FolderConfig.getRootDocumentFolder(), delete_path)) {
					return response.responseNotFound(url);
				}
				System.IO.File.Delete(delete_path);
				return response.responseOk(false);
			}
			long c2 = MusicReader5_DB.DatabaseAccess.currentTimeMillis();

			// Static fallback: "/" and "/index.htm" both serve "/index.html".
			if (url.Equals("/") || url.Equals("/index.htm")) {
				url = "/index.html";
			}
			string notSlashUrl = url.Substring(1);
			if (parameters.ContainsKey("If-Modified-Since") || parameters.ContainsKey("If-None-Match")) {
				MusicReader5.DebugPrinter.printToConsole("Not Modified:" + url);
				return response.responseNotModified();
			}
			long c3 = MusicReader5_DB.DatabaseAccess.currentTimeMillis();
			// Content is looked up by the decoded URL with its slash kept, while the MIME type
			// comes from notSlashUrl's extension.
			byte[] content1 = MusicReader_Common.COMMON.UTILS.FileManagerUtils.getFileContent(System.Net.WebUtility.UrlDecode(url));
			if (content1 != null) {
				setMimeTypeFromName(notSlashUrl, response);
				response.setBinaryContent(content1);
				return response.responseOk(true);
			} else {
				return response.responseNotFound(url);
			}
		}



		/// <summary>
		/// Recursively maps every non-.db file under path to a key relative to strLocalPath. Both
		/// are put through convertToLocal, the prefix is removed and the leading separator dropped,
		/// so "&lt;root&gt;/A/b.pdf" gets the key "A/b.pdf". Dictionary.Add throws on a duplicate
		/// key.
		/// </summary>
		private static void addAllFiles(string path, string strLocalPath, SortedDictionary<string, string> localFiles) {
			var files = Directory.GetFiles(path);
			var strLocalPath_local = MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToLocal(strLocalPath);
			foreach (var file in files) {
				if (!file.EndsWith(".db")) {
					var fileName_local = MusicReader_Common.COMMON.UTILS.FileManagerUtils.convertToLocal(file);
					fileName_local = fileName_local.Replace(strLocalPath_local, "").Substring(1);
					localFiles.Add(fileName_local, file);
				}
			}
			var dirs = Directory.GetDirectories(path);
			foreach (var dir in dirs) {
				addAllFiles(dir, strLocalPath, localFiles);
			}
		}

		/// <summary>
		/// Normalises the base, trims its trailing separators and adds exactly one. Because of that
		/// separator, "C:\Sym" does not match "C:\Symbols\x". The comparison is ordinal and
		/// case-sensitive, and an empty base means the current directory.
		/// </summary>
		private static bool isInsideFolder(string baseFolder, string path) {
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		void setMimeTypeFromName(string filename, Response response){
			// The extension runs from the last dot and includes it: "style.css" gives ".css". An
			// unmapped extension becomes text/plain, and a name with no dot leaves the content
			// type untouched.
			int extension_pos = filename.LastIndexOf('.');
			if(extension_pos >= 0){
				string extension = filename.Substring(extension_pos);
				string mimeType = config.getMime(extension);
				if (mimeType.Equals("")) {
					mimeType = "text/plain";
				}
				response.setContentType(mimeType);
			}
		}

		/// <summary>
		/// Decodes 4-character groups into 3 bytes each, mapping characters through CODES. The
		/// output length is three-quarters of the input minus the characters from the first '=' to
		/// the end, so a 4-character input gives 3 bytes, or 2 bytes if it ends in one '='. Input
		/// whose length is not a multiple of four throws.
		/// </summary>
		byte[] base64Decode(string input) {
			if (input.Length % 4 != 0) {
				throw new Exception("Invalid base64 input");
			}

			byte[] b = new byte[input.Length * 3 / 4
				- (input.IndexOf('=') > 0 ? (input.Length - input.IndexOf('=')) : 0)];
			char[] c = input.ToCharArray();
			int index = 0;
			int[] t = new int[4];
			for (int i = 0; i < c.Length; i += 4) {
				t[0] = CODES.IndexOf(c[i]);
				t[1] = CODES.IndexOf(c[i+1]);
				t[2] = CODES.IndexOf(c[i+2]);
				t[3] = CODES.IndexOf(c[i+3]);
				b[index++] = (byte) ((t[0] << 2) | (t[1] >> 4));
				// '=' maps to 64, so a padding character in the third or fourth position skips the
				// bytes that depend on it.
				if (t[2] < 64) {
					b[index++] = (byte) ((t[1] << 4) | (t[2] >> 2));
					if (t[3] < 64) {
						b[index++] = (byte) ((t[2] << 6) | t[3]);
					}
				}
			}
			return b;
		}
	}
}

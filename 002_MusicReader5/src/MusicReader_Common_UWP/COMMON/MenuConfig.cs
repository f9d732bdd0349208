using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json.Linq;

namespace MusicReader_Common_UWP.COMMON
{
	/// <summary>
	/// Builds JSON menu lists from page folders bundled as assets and plugin folders on disk;
	/// results are cached per type.
	/// </summary>
	public class MenuConfig
	{
		static public readonly string pages_pathname = "PAGES";
		static public readonly string plugin_pathname = "PLUGINS";
		// cache current configuration
		static Dictionary<string, string> cacheMenuConfig = new Dictionary<string, string>();
		private static object menuConfigJsonLock =new object();
		private static List<string> file_paths_pages = null;
		private static Dictionary<string, string> cachedIDs = new Dictionary<string, string>();


		/// <summary>
		/// Returns the cached list unless forceRefresh is set; bundled page entries always come
		/// before plugin entries.
		/// </summary>
		public static string getMenuConfigJSON(string type, bool forceRefresh)
		{
			lock (menuConfigJsonLock)
			{
				// this is called heavily when the cache is empty
				if (cacheMenuConfig.ContainsKey(type) && !forceRefresh)
				{
					return cacheMenuConfig[type];
				}
				// build the contents of the arranger config page here 
				List<MenuItem> menuList = getMenuItemsFromPages(type);
				List<MenuItem> listModuleMenuItems = getMenuItemsFromModules(type);
				menuList.AddRange(listModuleMenuItems);
				List<string> items = new List<string>();
				foreach (MenuItem mi in menuList)
				{
					items.Add(mi.getJSON());
				}
				cacheMenuConfig[type] = "[" + string.Join(",", items) + "]";
				GC.Collect();
				return cacheMenuConfig[type];
			}
		}

		static private List<MenuItem> getMenuItemsFromModules(string type)
		{
			// from the derpict point of view app_content folder is equivelent to the PAGES
			string plugins_url_path = "/" + plugin_pathname;
			// get real absolute path
			string url_path = FolderConfig.getAbsolutePath(plugin_pathname);
			List<MenuItem> listMenuItems = new List<MenuItem>();
			// A folder holding "<type>.htm" becomes a menu entry, e.g. type "Arranger" matches
			// "arranger.htm".
			string file_path_identifier = type.ToLower() + ".htm";
			// get all the app_content paths
			foreach (string file_path in FileManagerUtils.getFilePaths(url_path))
			{
				// How do we know it is valid - need to check for name, image, url items
				if (file_path.EndsWith(file_path_identifier))
				{
					// Replace removes every occurrence of the file name, not only the trailing
					// one.
					string menu_item_src_root = file_path.Replace(file_path_identifier, "");
					listMenuItems.Add(new MenuItem(plugins_url_path, file_path, menu_item_src_root));
				}
			}
			return listMenuItems;
		}

		static private List<MenuItem> getMenuItemsFromPages(string type)
		{
			string plugins_url_path = "/" + pages_pathname;
			string url_path = pages_pathname;
			List<MenuItem> listMenuItems = new List<MenuItem>();
			string file_path_identifier = type.ToLower() + ".htm";

			// The asset file list is read once and kept for the life of the process.
			if (file_paths_pages == null)
			{
				file_paths_pages = FileManagerUtils.getFilePathsFromAssets(url_path);
			}
			// get all the app_content paths
			foreach (string file_path in file_paths_pages)
			{
				// How do we know it is valid - need to check for name, image, url items
				if (file_path.EndsWith(file_path_identifier))
				{
					string menu_item_src_root = file_path.Substring(0, file_path.Length - file_path_identifier.Length);
					MenuItem mi = new MenuItem(plugins_url_path, file_path, menu_item_src_root);
					// Entries lacking an icon or info.json are skipped.
					if (mi.isValid())
						listMenuItems.Add(mi);
				}
			}
			return listMenuItems;
		}
		/// <summary>
		/// Looks in the bundled assets first, then in the plugin folder; returns null when neither
		/// has info.json or reading fails.
		/// </summary>
		public static Dictionary<string, string> getInfo(string menu_item_root_path)
		{
			try
			{
				// does the file exist in the Asset project area
				string file_path = FileManagerUtils.convertToLocal(menu_item_root_path + "info.json");
				// check exclusively if the file exists in our current folder structure
				var url_path = pages_pathname + Path.DirectorySeparatorChar.ToString() + file_path;
				Stream content = FileManagerUtils.openFileFromAssets(url_path);
				if (content == null)
				{
					// maybe it's either this is a now defunct module or aplugin
					// convert the url_path to "from_root/app_content/url_path"
					var full_path = FolderConfig.getAbsolutePath(plugin_pathname + "\\" + file_path);
					var exists = File.Exists(full_path);
					if (exists)
					{
						content = new System.IO.FileStream(full_path, FileMode.Open);
					}
				}
				if (content == null)
					return null;
				// we need to pipe the content into a json obj
				StreamReader reader = new StreamReader(content);
				string text = reader.ReadToEnd();
				int idx1 = text.IndexOf("/*");
				// remove /* comment blocks */
				while (idx1 > -1)
				{
					int idx2 = text.IndexOf("*/", idx1 + 2);
					if (idx2 <= -1) break; // missing comment end
					text = text.Substring(0, idx1) + text.Substring(idx2 + 2);
					idx1 = text.IndexOf("/*");
				}
				// create the menu
				Dictionary<string, string> myContentObject = ReadJSON(text);
				reader.Close();
				content.Close();
				reader.Dispose();
				content.Dispose();
				return myContentObject;
			}
			catch (Exception ex)
			{
				DebugPrinter.printToConsole("GetInfo Error:" + ex.Message);
				return null;
			}
		}

		static Dictionary<string, string> getJSONObject(string full_path)
		{
			string text = getJSONText(full_path);
			if (text == null) return null;
			return (Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(text));
		}

		static string getJSONText(string full_path)
		{
			Stream content = new System.IO.FileStream(full_path, FileMode.Open);

			if (content == null)
				return null;
			// we need to pipe the content into a json obj

			StreamReader reader = new StreamReader(content);
			var text = reader.ReadToEnd();
			// This pattern removes only comments with no '*' in their body; such comments are
			// replaced by a space.
			var comment_pattern = @"\/\*[^\*]*\*\/";
			var comments = new System.Text.RegularExpressions.Regex(comment_pattern);
			// remove /* comment blocks */
			text = comments.Replace(text, " ");
			reader.Dispose();
			content.Dispose();
			return text;
		}
		/// <summary>
		/// Joins the raw text of every plugin info.json into one JSON array.
		/// </summary>
		public static string getInstalledModules()
		{
			// from the derpict point of view app_content folder is equivelent to the PAGES
			string plugins_url_path = "/" + plugin_pathname;
			// get real absolute path
			string url_path = FolderConfig.getAbsolutePath(plugin_pathname);
			List<string> modules = new List<string>();
			string file_path_identifier = "info.json";
			// get all the app_content paths
			foreach (string file_path in FileManagerUtils.getFilePaths(url_path))
			{
				// How do we know it is valid - need to check for name, image, url items
				if (file_path.EndsWith(file_path_identifier))
				{
					modules.Add(getJSONText(url_path + "/" + file_path));// convert to packages
				}
			}
			return "[" + string.Join(",", modules.ToArray()) + "]";
		}

		public static bool isModuleInstalled( string id )
		{
			// from the derpict point of view app_content folder is equivelent to the PAGES
			string plugins_url_path = Path.DirectorySeparatorChar + plugin_pathname;
			// get real absolute path
			string url_path = FolderConfig.getAbsolutePath(plugin_pathname);
			string file_path_identifier = "info.json";
			// get all the app_content paths
			foreach (string file_path in FileManagerUtils.getFilePaths(url_path))
			{
				// How do we know it is valid - need to check for name, image, url items
				if (file_path.EndsWith(file_path_identifier))
				{
					string moduleIDDiscovered = "";
					
					// IDs are cached per file path, so an info.json changed after its first read
					// keeps its old id here.
					if (cachedIDs.ContainsKey(file_path)) {
						moduleIDDiscovered = cachedIDs[file_path];
					}
					else {
						string jsonModule = getJSONText(url_path + Path.DirectorySeparatorChar + file_path);// convert to packages
						try
						{
							dynamic parsedModule = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonModule);
							moduleIDDiscovered = "" + parsedModule["id"];
							cachedIDs.Add(file_path, moduleIDDiscovered);
						}
						catch (Exception e)
						{
							DebugPrinter.printToConsole("isModuleInstalled Exception-" + e);
							// A file that can't be parsed is skipped and not cached, so it is
							// parsed again on the next call.
							continue;
						}
					}
					if (id.Equals(moduleIDDiscovered))
					{
						return true;
					}
				}
			}
			return false;
		}
		public static string getInstalledModuleFiles(string id)
		{
			// from the derpict point of view app_content folder is equivelent to the PAGES
			string plugins_url_path = "/" + plugin_pathname;
															 // get real absolute path
			string url_path = FolderConfig.getAbsolutePath(plugin_pathname);
			List<string> files = new List<string>();
			string file_path_identifier = "info.json";
			// get all the app_content paths
			List<string> allFiles = FileManagerUtils.getFilePaths(url_path);
			foreach (string file_path in allFiles)
			{
				// How do we know it is valid - need to check for name, image, url items
				if (file_path.EndsWith(file_path_identifier))
				{
					// are these in a folder
					Dictionary<string, string> moduleObject = getJSONObject(FileManagerUtils.convertToLocal(url_path + "/" + file_path));
					if (moduleObject["id"].Equals(id))
					{
						// The folder part of the info.json path; every file under that folder
						// belongs to the module.
						string prefix = file_path.Substring(0, file_path.Length - file_path_identifier.Length);
						foreach (string file2_path in allFiles)
						{
							if (file2_path.StartsWith(prefix))
							{
								files.Add(FileManagerUtils.convertToRemote(plugin_pathname + "/" + file2_path));
							}
						}
						return Newtonsoft.Json.JsonConvert.SerializeObject(files.ToArray());
					}

				}
			}
			return "[]";
		}


		/// <summary>
		/// Every value is read as a string, so numbers become text, e.g. a priority of 5 becomes
		/// "5".
		/// </summary>
		public static Dictionary<string, string> ReadJSON(string json)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			Org.Json.JSONObject jsonObj = new Org.Json.JSONObject(json);
			Java.Util.IIterator itemKeys = jsonObj.Keys();
			while (itemKeys.HasNext)
			{
				string key = (string)itemKeys.Next();
				dictionary.Add(key, jsonObj.GetString(key));
			}
			return dictionary;
		}

		static public bool doesIconExist(string menu_item_root_path)
		{
			// does the file exist in the Asset project area
			string file_path = FileManagerUtils.convertToLocal(menu_item_root_path + "icon.svg");
			// check exclusively if the file exists in our current folder structure
			string url_path = pages_pathname + Path.DirectorySeparatorChar.ToString() + file_path;
			Stream content = FileManagerUtils.openFileFromAssets(url_path);
			if (content == null)
			{
				// maybe it's either this is a now defunct module or aplugin
				// convert the url_path to "from_root/app_content/url_path"
				string full_path = FolderConfig.getAbsolutePath(plugin_pathname + "\\" + file_path);
				var exists = File.Exists(full_path);
				if (exists)
					return true;
			}
			return (content != null);
		}

	}
	class MenuItem
	{
		public string id;
		public string name;
		public string description;
		public string image;
		public string url_path;
		public int app_menu_priority = -1;
		public string category = "";
		bool valid;
		/// <summary>
		/// The item stays invalid unless both icon.svg and info.json are found; description, name
		/// and id are required keys in info.json.
		/// </summary>
		public MenuItem(string remote_url_path, string file_path, string menu_item_root_path)
		{
			if (MenuConfig.doesIconExist(menu_item_root_path) == false) return;
			Dictionary<string, string> content_object = MenuConfig.getInfo(menu_item_root_path);
			if (content_object == null) return;
			url_path = remote_url_path + "/" + FileManagerUtils.convertToRemote(file_path);
			image = remote_url_path + "/" + FileManagerUtils.convertToRemote(menu_item_root_path) + "/icon.svg";
			description = content_object["description"];
			name = content_object["name"];
			id = content_object["id"];
			if (content_object.ContainsKey("app_menu_priority"))
			{
				// Without this key the priority stays -1.
				app_menu_priority = int.Parse(content_object["app_menu_priority"]);
			}
			if (content_object.ContainsKey("category"))
			{
				category = content_object["category"];
			}
			valid = true;
		}

		public bool isValid()
		{
			return valid;
		}

		public string getJSON()
		{
			StringWriter sw = new StringWriter();
			Newtonsoft.Json.JsonTextWriter tw = new Newtonsoft.Json.JsonTextWriter(sw);
			tw.WriteStartObject();

			tw.WritePropertyName("id");
			tw.WriteValue(id);

			tw.WritePropertyName("name");
			tw.WriteValue(name);

			tw.WritePropertyName("description");
			tw.WriteValue(description);

			tw.WritePropertyName("image");
			tw.WriteValue(image);

			tw.WritePropertyName("url_path");
			tw.WriteValue(url_path);

			tw.WritePropertyName("category");
			tw.WriteValue(category);

			tw.WritePropertyName("app_menu_priority");
			tw.WriteValue(app_menu_priority);

			tw.WriteEndObject();

			string json = sw.ToString();
			return json;
		}
	}
}

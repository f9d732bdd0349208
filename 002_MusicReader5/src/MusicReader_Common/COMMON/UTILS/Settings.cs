/*
 * Keeps app settings as rows of a settings table keyed by name. Getters return the caller's
 * default when no row exists, and setters insert or update the newest row for that name. Every
 * access first calls open, which initialises DatabaseAccess and, once per process, records whether
 * the table was empty. Writes are passed to DatabaseActionScheduler as one action. Ints and longs
 * share int_value, strings and JSON string arrays share string_value, and doubles are read from
 * double_value.
 */
using System;
using System.Collections.Generic;
using MusicReader5_DB;
using Newtonsoft.Json;

namespace MusicReader_Common.COMMON.UTILS
{
    /// <summary>
    /// The app's settings: rows of the table settings (SettingDBObject), one per key name.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// These strings are stored in the name column, so changing one leaves rows saved under the
        /// old name unread. Suffixes such as _int or _string only hint at which getter to use.
        /// </summary>
        public const string annotation_color_string_array = "annotation_color_string_array";
        public const string annotation_mode_int = "annotation_mode_int";
        public const string annotation_symbol_id_long = "annotation_symbol_id_long";
        public const string annotation_thickness_double = "annotation_thickness_double";
        public const string app_quick_test_mode_int = "app_quick_test_mode_int";
        public const string auth_create_account_boolean = "auth_create_account_boolean";
        public const string auto_page_turn_recording_autoplay = "auto_page_turn_recording_autoplay";
        public const string aws_accessKeyId_string = "aws_accessKeyId_string";
        public const string aws_expireTime_string = "aws_expireTime_string";
        public const string aws_identityId_string = "aws_identityId_string";
        public const string aws_loginCredentials_string = "aws_loginCredentials_string";
        public const string aws_secretAccessKey_string = "aws_secretAccessKey_string";
        public const string aws_sessionToken_string = "aws_sessionToken_string";
        public const string direct_pen_drawing_int = "direct_pen_drawing_int";
        public const string display_invert_colors_int = "display_invert_colors_int";
        public const string displaymode_landscape_int = "displaymode_landscape_int";
        public const string displaymode_portrait_int = "displaymode_portrait_int";
        public const string displaymode_state_int = "displaymode_state_int";
        public const string hide_menu_on_opening_int = "hide_menu_on_opening_int";
        public const string login_type_params_string = "login_type_params_string";
        public const string login_type_string = "login_type_string";
        public const string menu_quick_selection1_string = "menu_quick_selection1_string";
        public const string metronome_beats_per_measure_int = "metronome_beats_per_measure_int";
        public const string metronome_beats_per_minute_int = "metronome_beats_per_minute_int";
        public const string metronome_fullscreen_flash_int = "metronome_fullscreen_flash_int";
        public const string metronome_led_flash_int = "metronome_led_flash_int";
        public const string metronome_sound_int = "metronome_sound_int";
        public const string musicplay_autoplay_int = "musicplay_autoplay_int";
        public const string musicplay_autoshow_quickmenu_int = "musicplay_autoshow_quickmenu_int";
        public const string musicrecorder_autoshow_quickmenu_int = "musicrecorder_autoshow_quickmenu_int";
        public const string open_app_fullscreen_int = "open_app_fullscreen_int";
        public const string open_file_list_command = "open_file_list_command";
        public const string pedals_block_time_int = "pedals_block_time_int";
        public const string pedals_count_int = "pedals_count_int";
        public const string piece_remember_int = "piece_remember_int";
        public const string playlist_remember_int = "playlist_remember_int";
        public const string remember_library_selected_folder_int = "remember_library_selected_folder_int";
        public const string sync_finished_boolean = "sync_finished_boolean";
        public const string sync_finished_error_int = "sync_finished_error_int";
        public const string sync_progress_percentage_int = "sync_progress_percentage_int";
        public const string sync_progress_string = "sync_progress_string";
        public const string tuner_hz_setting_int = "tuner_hz_setting_int";
        public const string update_modules_now = "update_modules_now";
        public const string user_email_string = "user_email_string";
        public const string user_name_string = "user_name_string";
        public const string website_session = "website_session";
        public const string zoom_disabled_int = "zoom_disabled_int";

        /// <summary>
        /// Plain int codes for getInt and setInt. Each group restarts at 0, so one number means
        /// different things per group: 2 is annotation_mode_eraser, displaymode_two and
        /// displaymode_one_state_nexthalf.
        /// </summary>
        public const int annotation_mode_pencil = 0;
        public const int annotation_mode_marker = 1;
        public const int annotation_mode_eraser = 2;
        public const int displaymode_one = 0;
        public const int displaymode_half = 1;
        public const int displaymode_two = 2;
        public const int displaymode_onefullscroll = 3;
        public const int displaymode_halffullscroll = 4;
        public const int displaymode_one_state_pagedefined = 0;
        public const int displaymode_one_state_full = 1;
        public const int displaymode_one_state_nexthalf = 2;
        public const int displaymode_two_state_12 = 0;
        public const int displaymode_two_state_32 = 1;
        public const int displaymode_two_state_23 = 2;
        public const int displaymode_two_state_pagedefined = 3;

        /// <summary>
        /// firstStart stays null until open first queries the table. The lock lets one thread at a
        /// time run that query, and ??= keeps the first answer if another thread set it meanwhile.
        /// </summary>
        private static readonly object firstStartLock = new object();
        private static bool? firstStart;

        /// <summary>
        /// Opens the database; the first call of the process also notes whether the settings table is empty.
        /// </summary>
        private static void open()
        {
            DatabaseAccess.init();
            if (firstStart == null)
            {
                lock (firstStartLock)
                {
                    // LIMIT 1 is enough, since a single row already means this is not a first
                    // start.
                    firstStart ??= DatabaseAccess.database.Query<SettingDBObject>("SELECT * FROM settings LIMIT 1").Count == 0;
                }
            }
        }

        /// <summary>
        /// The newest row of the key (web pages and ActionListener read the same table by name), or null.
        /// </summary>
        private static SettingDBObject find(string key)
        {
            open();
            // ORDER BY id DESC picks the highest id when several rows share a name; write updates
            // that same row.
            List<SettingDBObject> rows = DatabaseAccess.database.Query<SettingDBObject>("SELECT * FROM settings WHERE name=? ORDER BY id DESC LIMIT 1", key);
            return rows.Count > 0 ? rows[0] : null;
        }

        private static void write(string key, Action<SettingDBObject> set)
        {
            open();
            // The lookup and the insert-or-update are handed to the scheduler together as one
            // action.
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {
                SettingDBObject row = find(key);
                if (row == null)
                {
                    // A new row gets only its name and the field that set assigns; other value
                    // columns keep the SettingDBObject defaults.
                    row = new SettingDBObject();
                    row.name = key;
                    set(row);
                    DatabaseAccess.database.Insert(row);
                }
                else
                {
                    set(row);
                    DatabaseAccess.database.Update(row);
                }
            });
        }

        public static int getInt(string key, int def)
        {
            // Reads the long and casts it, so a value outside int range written with setLong comes
            // back cut to its low 32 bits: 4294967297 reads as 1.
            return (int)getLong(key, def);
        }

        public static void setInt(string key, int value)
        {
            // Ints are stored as longs in int_value, so getLong reads them back too.
            setLong(key, value);
        }

        public static long getLong(string key, long def)
        {
            SettingDBObject row = find(key);
            return row == null ? def : row.int_value;
        }

        public static void setLong(string key, long value)
        {
            write(key, row => row.int_value = value);
        }

        public static double getDouble(string key, double def)
        {
            SettingDBObject row = find(key);
            return row == null ? def : row.double_value;
        }

        public static string getString(string key)
        {
            return getString(key, null);
        }

        public static string getString(string key, string def)
        {
            // Returns def both when the row is missing and when its string_value is null.
            return find(key)?.string_value ?? def;
        }

        public static void setString(string key, string value)
        {
            write(key, row => row.string_value = value);
        }

        /// <summary>
        /// Stored as JSON text in string_value, so any strings (and null) read back as written.
        /// </summary>
        public static string[] getStringArray(string key, string[] def)
        {
            SettingDBObject row = find(key);
            // A missing row, null text or text that isn't a JSON string array all give def.
            // setStringArray(key, null), however, stores the text null, which reads back as null
            // rather than def.
            if (row == null || row.string_value == null)
            {
                return def;
            }
            try
            {
                return JsonConvert.DeserializeObject<string[]>(row.string_value);
            }
            catch (JsonException)
            {
                return def;
            }
        }

        public static void setStringArray(string key, string[] value)
        {
            setString(key, JsonConvert.SerializeObject(value));
        }

        public static void removeSetting(string key)
        {
            open();
            // Deletes every row with that name, not only the newest, and runs directly rather than
            // through the scheduler used by write.
            DatabaseAccess.database.Execute("DELETE FROM settings WHERE name=?", key);
        }

        /// <summary>
        /// True on a new install: the settings table was empty when this process first looked.
        /// </summary>
        public static bool isFirstStart()
        {
            open();
            // open has just run, so firstStart is set and Value does not throw.
            return firstStart.Value;
        }
    }
}

/*
 * Maps stored keyboard and MIDI shortcut settings to named app actions, and runs the matching
 * action on the main thread when a key or MIDI message arrives. reload fills two static lookup
 * tables from the settings table. Each table is keyed by the text after the setting's name prefix
 * and holds an action name as its value. The event handlers read those tables and search
 * Actions.all for an action with that name. hasMIDIActions is the only member that loads on
 * demand, so the handlers find nothing until reload has run.
 */
using MusicReader5_DB;
using MusicReader5;
using System;
using System.Collections.Generic;
using Debug = System.Diagnostics.Debug;

namespace COMMON.COMMON
{
    class ActionListener
    {

        /// <summary>
        /// Setting names start with one of these prefixes, and the rest of the name is the shortcut
        /// key: a row named "Keyboard Shortcut: A" becomes key "A".
        /// </summary>
        static string prefix_keyboard = "Keyboard Shortcut: ";
        static string prefix_midi = "MIDI Shortcut: ";
        static Dictionary<string,string> keyboard_actions= new Dictionary<string, string>();
        static Dictionary<string,string> midi_actions = new Dictionary<string, string>();

        public static void reload()
        {
            List<SettingDBObject>  settings = DatabaseAccess.database.Query<SettingDBObject>("SELECT * FROM settings WHERE name LIKE '"+prefix_midi+"%' ORDER BY id DESC");
            List<SettingDBObject> keyboard_settings = DatabaseAccess.database.Query<SettingDBObject>("SELECT * FROM settings WHERE name LIKE '" + prefix_keyboard + "%' ORDER BY id DESC");

            midi_actions.Clear();

            // Rows arrive newest id first, and TryAdd keeps the first value it sees for a key, so
            // when one shortcut is stored twice the row with the highest id wins.
            foreach (SettingDBObject row in settings)
            {
                midi_actions.TryAdd(row.name.Substring(prefix_midi.Length), row.string_value);
            }

            keyboard_actions.Clear();

            foreach (SettingDBObject row in keyboard_settings)
            {
                keyboard_actions.TryAdd(row.name.Substring(prefix_keyboard.Length), row.string_value);
            }

        }

        public static Boolean hasMIDIActions()
        {
            // An empty table triggers a database reload, so every call queries the database again
            // for as long as no MIDI shortcut is stored.
            if (midi_actions.Count == 0)
            {
                reload();
            }
            return midi_actions.Count > 0;
        }

        /// <summary>
        /// dataString must equal a stored key exactly. Every action carrying the mapped name is
        /// scheduled, not just the first.
        /// </summary>
        public static void midiEventReceived(String dataString)
        {
            if (midi_actions.ContainsKey(dataString))
            {

                var actionName = midi_actions[dataString];
                
                foreach (MusicReader5.MyAction myAction in MusicReader5.Actions.all)
                {
                    if(myAction.name == actionName)
                    {
                        MainThreadScheduler.schedule(myAction.action);
                    }
                    
                }


            }
        }

        public static Boolean keyboardEventReceived(Microsoft.Xna.Framework.Input.Keys key)
        {

            // Keys enum names are upper-cased, and Space and Back are renamed, so they compare
            // against the key strings used in the settings names.
            string keyString = key.ToString().ToUpper();
            if(keyString == "SPACE")
            {
                keyString = " ";
            }

            if (keyString == "BACK")
            {
                keyString = "BACKSPACE";
            }

            // Returns true after scheduling only the first action with the mapped name. Returns
            // false when the key has no shortcut or when no action has that name.
            if (keyboard_actions.ContainsKey(keyString))
            {

                var actionName = keyboard_actions[keyString];

                foreach (MusicReader5.MyAction myAction in MusicReader5.Actions.all)
                {
                    if (myAction.name == actionName)
                    {
                        DebugPrinter.printToConsole("keyboardEventReceived - Found Action:" + key.ToString());
                        MainThreadScheduler.schedule(myAction.action);
                        return true;
                    }

                }
            }
            return false;

            

        }

    }


}

using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Music.Midi;
using COMMON.COMMON;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;

namespace COMMON.MEDIA
{
    /// <summary>
    /// MIDI ports and the listener of the MIDI shortcuts. An event is named by its bytes in hex,
    /// "90 3C" for a note on (the velocity left out), all bytes for other messages; that name is
    /// what a "MIDI Shortcut: " setting holds and what getWaitForMidiEvent returns.
    /// </summary>
    public static class MIDIFunctions
    {
        const string midi_input_string = "midi_input_string";
        const string midi_output_string = "midi_output_string";

        static IMidiInput listenedInput;
        static bool waiting;
        static string waitedEvent = "";

        public static IEnumerable<IMidiPortDetails> getInputs()
        {
            return MidiAccessManager.Default.Inputs.ToList();
        }

        public static IEnumerable<IMidiPortDetails> getOutputs()
        {
            return MidiAccessManager.Default.Outputs.ToList();
        }

        public static void setInput(string id)
        {
            Settings.setString(midi_input_string, id);
            if (listenedInput != null)
            {
                startMIDIListener();
            }
        }

        public static void setOutput(string id)
        {
            Settings.setString(midi_output_string, id);
        }

        /// <summary>The saved port, or the first one when none is saved or the saved one is gone.</summary>
        public static IMidiPortDetails getInput()
        {
            return choose(getInputs(), Settings.getString(midi_input_string, ""));
        }

        public static IMidiPortDetails getOutput()
        {
            return choose(getOutputs(), Settings.getString(midi_output_string, ""));
        }

        static IMidiPortDetails choose(IEnumerable<IMidiPortDetails> ports, string id)
        {
            return ports.FirstOrDefault(p => p.Id == id) ?? ports.FirstOrDefault();
        }

        public static void startWaitForMidiEvent()
        {
            waitedEvent = "";
            waiting = true;
            if (listenedInput == null)
            {
                startMIDIListener();
            }
        }

        public static string getWaitForMidiEvent()
        {
            return waitedEvent;
        }

        public static void stopWaitForMidiEvent()
        {
            waiting = false;
        }

        /// <summary>
        /// Listens on the selected input: while a shortcut is being learnt an event is only kept,
        /// otherwise it goes to ActionListener.
        /// </summary>
        public static void startMIDIListener()
        {
            listenedInput?.Dispose();
            listenedInput = null;
            IMidiPortDetails port = getInput();
            if (port == null)
            {
                return;
            }
            try
            {
                listenedInput = MidiAccessManager.Default.OpenInputAsync(port.Id).Result;
                listenedInput.MessageReceived += (sender, e) =>
                {
                    // Real-time messages (clock, active sensing) name no shortcut.
                    if (e.Length == 0 || e.Data[e.Start] >= 0xF8)
                    {
                        return;
                    }
                    string name = eventName(e.Data.AsSpan(e.Start, e.Length).ToArray());
                    if (waiting)
                    {
                        waitedEvent = name;
                    }
                    else
                    {
                        ActionListener.midiEventReceived(name);
                    }
                };
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole("MIDI input " + port.Id + ": " + ex.Message);
            }
        }

        static string eventName(byte[] data)
        {
            bool noteOn = (data[0] & 0xF0) == 0x90 && data.Length == 3 && data[2] > 0;
            return string.Join(" ", data.Take(noteOn ? 2 : data.Length).Select(b => b.ToString("X2")));
        }
    }
}

// MIDI ports and the MIDI listener of the keyboard shortcuts: issue 10 fills it.
using System;
using System.Collections.Generic;
using Commons.Music.Midi;

namespace COMMON.MEDIA
{
    public static class MIDIFunctions
    {
        public static IEnumerable<IMidiPortDetails> getInputs()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.getInputs");
        }

        public static IEnumerable<IMidiPortDetails> getOutputs()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.getOutputs");
        }

        public static void setInput(string id)
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.setInput");
        }

        public static void setOutput(string id)
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.setOutput");
        }

        public static IMidiPortDetails getInput()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.getInput");
        }

        public static IMidiPortDetails getOutput()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.getOutput");
        }

        public static void startWaitForMidiEvent()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.startWaitForMidiEvent");
        }

        public static string getWaitForMidiEvent()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.getWaitForMidiEvent");
        }

        public static void stopWaitForMidiEvent()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.stopWaitForMidiEvent");
        }

        public static void startMIDIListener()
        {
            throw new NotImplementedException("issue 10: MIDIFunctions.startMIDIListener");
        }
    }
}

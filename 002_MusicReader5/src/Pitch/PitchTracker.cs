// Pitch detection for the tuner: issue 10 fills it.
using System;

namespace Pitch
{
    public class PitchTracker
    {
        public delegate void PitchDetectedHandler(PitchTracker sender, PitchRecord pitchRecord);

        public event PitchDetectedHandler PitchDetected;

        public bool RecordPitchRecords { get; set; }
        public int PitchRecordsPerSecond { get; set; }
        public int SampleRate { get; set; }
        public int tune_a_hz { get; set; }

        public void ProcessBuffer(float[] buffer)
        {
            throw new NotImplementedException("issue 10: PitchTracker.ProcessBuffer");
        }

        public struct PitchRecord
        {
            public float Pitch { get; set; }
            public int MidiNote { get; set; }
            public int MidiCents { get; set; }
        }
    }
}

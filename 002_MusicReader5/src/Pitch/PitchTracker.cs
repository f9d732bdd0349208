using System;

namespace Pitch
{
    /// <summary>
    /// Pitch detection for the tuner: the cumulative mean normalised difference (YIN) over the latest samples.
    /// Keeps the latest samples in a window and, PitchRecordsPerSecond times per second of audio,
    /// finds the period of the sound in it (40 Hz to 2 kHz). The note is reckoned from tune_a_hz
    /// (MIDI note 69); a record with Pitch 0 means no clear pitch (silence or noise).
    /// </summary>
    public class PitchTracker
    {
        const int minHz = 40;
        const int maxHz = 2000;
        const double threshold = 0.15;
        const float minLevel = 30f;

        public delegate void PitchDetectedHandler(PitchTracker sender, PitchRecord pitchRecord);

        public event PitchDetectedHandler PitchDetected;

        public bool RecordPitchRecords { get; set; }
        public int PitchRecordsPerSecond { get; set; } = 20;
        public int SampleRate { get; set; }
        public int tune_a_hz { get; set; } = 440;

        float[] window = new float[0];
        double[] difference;
        int windowRate;
        int sinceRecord;

        public void ProcessBuffer(float[] buffer)
        {
            if (SampleRate <= 0)
            {
                return;
            }
            if (SampleRate != windowRate)
            {
                windowRate = SampleRate;
                window = new float[SampleRate / minHz * 3];
                difference = new double[SampleRate / minHz + 2];
                sinceRecord = 0;
            }
            int step = Math.Max(1, SampleRate / Math.Max(1, PitchRecordsPerSecond));
            for (int pos = 0; pos < buffer.Length;)
            {
                int n = Math.Min(Math.Min(buffer.Length - pos, step - sinceRecord), window.Length);
                window.Copy(window, n, 0, window.Length - n);
                buffer.Copy(window, pos, window.Length - n, n);
                pos += n;
                sinceRecord += n;
                if (sinceRecord >= step)
                {
                    sinceRecord = 0;
                    PitchDetected?.Invoke(this, record(detect()));
                }
            }
        }

        PitchRecord record(float pitch)
        {
            if (pitch <= 0)
            {
                return new PitchRecord();
            }
            double midi = 69 + 12 * Math.Log2(pitch / (double)(tune_a_hz > 0 ? tune_a_hz : 440));
            int note = (int)Math.Round(midi);
            return new PitchRecord { Pitch = pitch, MidiNote = note, MidiCents = (int)Math.Round((midi - note) * 100) };
        }

        float detect()
        {
            int maxTau = difference.Length - 2;
            int minTau = Math.Max(2, SampleRate / maxHz);
            int width = window.Length - maxTau - 1;
            double power = 0;
            for (int j = window.Length - width; j < window.Length; j++)
            {
                power += window[j] * window[j];
            }
            if (Math.Sqrt(power / width) < minLevel)
            {
                return 0;
            }

            // d'(tau) = d(tau) * tau / sum of d(1..tau), with d the squared difference to the window tau samples earlier.
            double sum = 0;
            difference[0] = 1;
            for (int tau = 1; tau <= maxTau + 1; tau++)
            {
                double d = 0;
                for (int j = window.Length - width; j < window.Length; j++)
                {
                    double delta = window[j] - window[j - tau];
                    d += delta * delta;
                }
                sum += d;
                difference[tau] = sum > 0 ? d * tau / sum : 1;
            }

            for (int tau = minTau; tau <= maxTau; tau++)
            {
                if (difference[tau] < threshold)
                {
                    while (tau < maxTau && difference[tau + 1] < difference[tau])
                    {
                        tau++;
                    }
                    // The parabola through the minimum and its neighbours gives the period between samples.
                    double a = difference[tau - 1], b = difference[tau], c = difference[tau + 1];
                    double bend = a - 2 * b + c;
                    double period = tau + (bend > 0 ? (a - c) / (2 * bend) : 0);
                    return (float)(SampleRate / period);
                }
            }
            return 0;
        }

        public struct PitchRecord
        {
            public float Pitch { get; set; }
            public int MidiNote { get; set; }
            public int MidiCents { get; set; }
        }
    }
}

// Stand-in for Commons.Music.Midi (managed-midi): port access; this machine has no MIDI ports yet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Commons.Music.Midi
{
    public interface IMidiPortDetails
    {
        string Id { get; }
        string Name { get; }
    }

    public interface IMidiPort : IDisposable
    {
        IMidiPortDetails Details { get; }
    }

    public interface IMidiInput : IMidiPort
    {
        event EventHandler<MidiReceivedEventArgs> MessageReceived;
    }

    public interface IMidiOutput : IMidiPort
    {
        void Send(byte[] mevent, int offset, int length, long timestamp);
    }

    public class MidiReceivedEventArgs : EventArgs
    {
        public long Timestamp { get; set; }
        public byte[] Data { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
    }

    public interface IMidiAccess
    {
        IEnumerable<IMidiPortDetails> Inputs { get; }
        IEnumerable<IMidiPortDetails> Outputs { get; }
        Task<IMidiInput> OpenInputAsync(string portId);
        Task<IMidiOutput> OpenOutputAsync(string portId);
    }

    public static class MidiAccessManager
    {
        public static IMidiAccess Default { get; } = new NoPortsAccess();

        private class NoPortsAccess : IMidiAccess
        {
            public IEnumerable<IMidiPortDetails> Inputs => Enumerable.Empty<IMidiPortDetails>();
            public IEnumerable<IMidiPortDetails> Outputs => Enumerable.Empty<IMidiPortDetails>();

            public Task<IMidiInput> OpenInputAsync(string portId)
            {
                throw new ArgumentException("No MIDI input " + portId);
            }

            public Task<IMidiOutput> OpenOutputAsync(string portId)
            {
                throw new ArgumentException("No MIDI output " + portId);
            }
        }
    }
}

// Stand-in for Commons.Music.Midi (managed-midi): port access to this machine's virtual MIDI ports, an
// input the host plays (its `midi BYTES` command) and an output that keeps what it receives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Commons.Music.Midi
{
    /// <summary>
    /// In this stub, port details carry only Id and Name. Managed-midi's IMidiPortDetails also has
    /// Manufacturer and Version.
    /// </summary>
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
        /// <summary>
        /// Default here is always the virtual access, with exactly one input and one output,
        /// whatever the platform. Managed-midi's Default picks the platform's own MIDI access and
        /// falls back to an empty access where there is none.
        /// </summary>
        public static IMidiAccess Default { get; } = new VirtualMidiAccess();

        private class VirtualMidiAccess : IMidiAccess
        {
            public IEnumerable<IMidiPortDetails> Inputs => new[] { VirtualMidiPorts.Input };
            public IEnumerable<IMidiPortDetails> Outputs => new[] { VirtualMidiPorts.Output };

            public Task<IMidiInput> OpenInputAsync(string portId)
            {
                if (portId != VirtualMidiPorts.Input.Id)
                    throw new ArgumentException("No MIDI input " + portId);
                var input = new VirtualInput();
                lock (VirtualMidiPorts.openInputs)
                    VirtualMidiPorts.openInputs.Add(input);
                return Task.FromResult<IMidiInput>(input);
            }

            public Task<IMidiOutput> OpenOutputAsync(string portId)
            {
                if (portId != VirtualMidiPorts.Output.Id)
                    throw new ArgumentException("No MIDI output " + portId);
                return Task.FromResult<IMidiOutput>(new VirtualOutput());
            }
        }
    }

    /// <summary>The virtual MIDI ports of this machine.</summary>
    public static class VirtualMidiPorts
    {
        public static readonly IMidiPortDetails Input = new PortDetails("virtual-in", "Virtual MIDI input");
        public static readonly IMidiPortDetails Output = new PortDetails("virtual-out", "Virtual MIDI output");
        internal static readonly List<VirtualInput> openInputs = new List<VirtualInput>();
        static readonly List<byte[]> sent = new List<byte[]>();

        /// <summary>Plays one MIDI message, given as hex bytes ("90 3C 7F"), on the virtual input.</summary>
        public static void Receive(string hexBytes)
        {
            byte[] data = hexBytes.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray();
            VirtualInput[] inputs;
            lock (openInputs)
                inputs = openInputs.ToArray();
            foreach (VirtualInput input in inputs)
                input.receive(data);
        }

        /// <summary>What the virtual output has received, one message a row.</summary>
        public static byte[][] Sent()
        {
            lock (sent)
                return sent.ToArray();
        }

        internal static void send(byte[] data)
        {
            lock (sent)
                sent.Add(data);
        }
    }

    record PortDetails(string Id, string Name) : IMidiPortDetails;

    class VirtualInput : IMidiInput
    {
        public IMidiPortDetails Details => VirtualMidiPorts.Input;

        public event EventHandler<MidiReceivedEventArgs> MessageReceived;

        internal void receive(byte[] data)
        {
            MessageReceived?.Invoke(this, new MidiReceivedEventArgs { Data = data, Start = 0, Length = data.Length, Timestamp = Environment.TickCount64 });
        }

        public void Dispose()
        {
            lock (VirtualMidiPorts.openInputs)
                VirtualMidiPorts.openInputs.Remove(this);
        }
    }

    class VirtualOutput : IMidiOutput
    {
        public IMidiPortDetails Details => VirtualMidiPorts.Output;

        public void Send(byte[] mevent, int offset, int length, long timestamp)
        {
            VirtualMidiPorts.send(mevent.AsSpan(offset, length).ToArray());
        }

        public void Dispose()
        {
        }
    }
}

using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace COMMON.MEDIA.Utils
{
    /// <summary>
    /// Converts the recorder's WAV files to OGG Vorbis with oggenc (Debian package vorbis-tools).
    /// </summary>
    public class OggVorbisUtils
    {
        public static readonly OggVorbisUtils instance = new OggVorbisUtils();

        /// <summary>Encodes wavPath at sampleRate into oggPath; deleteWav removes the WAV file afterwards.</summary>
        public Task convertWavToOGG_ASync(string wavPath, string oggPath, int sampleRate, bool deleteWav)
        {
            return Task.Run(() =>
            {
                var start = new ProcessStartInfo("oggenc") { RedirectStandardError = true };
                foreach (string arg in new[] { "-Q", "--resample", sampleRate.ToString(), "-o", oggPath, wavPath })
                {
                    start.ArgumentList.Add(arg);
                }
                using (Process p = Process.Start(start))
                {
                    string errors = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                    {
                        throw new IOException("oggenc " + wavPath + ": " + errors);
                    }
                }
                if (deleteWav)
                {
                    File.Delete(wavPath);
                }
            });
        }
    }
}

// Converts the recorder's WAV files to OGG Vorbis: issue 10 fills it.
using System;
using System.Threading.Tasks;

namespace COMMON.MEDIA.Utils
{
    public class OggVorbisUtils
    {
        public static readonly OggVorbisUtils instance = new OggVorbisUtils();

        public Task convertWavToOGG_ASync(string wavPath, string oggPath, int sampleRate, bool deleteWav)
        {
            throw new NotImplementedException("issue 10: OggVorbisUtils.convertWavToOGG_ASync");
        }
    }
}

/*
 * Forwards Write and WriteLine to the TextWriter given at construction, and GetStream returns that
 * same writer.
 */
using System.IO;

namespace SqlSync
{
    class Log
    {
        TextWriter sout;
        public Log(TextWriter outstream)
        {
            sout = outstream;
        }

        public void Write(string str)
        {
            sout.Write(str);
        }

        public void WriteLine(string str)
        {
            sout.WriteLine(str);
        }

        public TextWriter GetStream()
        {
            return sout;
        }
    }
}

/*
 * TextWriter that only reports UTF-8; writing uses base behaviour.
 */
using System.Text;

namespace MusicReader5
{
	public class ConsoleWriter : System.IO.TextWriter
	{
		public ConsoleWriter ()
		{
		}
		
		public override Encoding Encoding
		{
		    get { return Encoding.UTF8; }
		}
	}
}

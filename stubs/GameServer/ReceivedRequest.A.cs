// The request headers the server stand-in received, for tests of what the game's HTTP plug-in sends.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class ReceivedRequest
	{
		public Dictionary<string, string> Headers = new Dictionary<string, string>();
	}
}

// The host and the tests play the engine's part: they reach the stand-ins' internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Game.Tests")]

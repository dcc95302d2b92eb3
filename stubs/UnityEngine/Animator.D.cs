// Stand-in for Unity's Animator.Stop: playback stops and no state stays current.
namespace UnityEngine
{
	public partial class Animator
	{
		public void Stop()
		{
			state = "";
		}
	}
}

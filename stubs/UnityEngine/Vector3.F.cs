// Stand-in for UnityEngine.Vector3.Distance: the length between two points.
namespace UnityEngine
{
	public partial struct Vector3
	{
		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}
	}
}

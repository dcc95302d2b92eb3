// Stand-in for Unity's ParticleSystem start colour: the colour given to new particles is kept.
namespace UnityEngine
{
	public partial class ParticleSystem
	{
		public Color startColor { get; set; } = Color.white;
	}
}

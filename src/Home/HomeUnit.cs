using UnityEngine;

namespace Home
{
	/// <summary>
	/// The home scene's unit.
	/// </summary>
	public class HomeUnit : AttachUnitBehaviour
	{
		public static HomeUnit homeUnit;

		public InfoIconController infoIconController;

		/// <summary>The last home reply; the tutorial guide reads its balloon type.</summary>
		public HomeApiResponse homeApiResponse;

		protected override void Awake()
		{
			base.Awake();
			homeUnit = this;
		}
	}
}

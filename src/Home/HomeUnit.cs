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

		protected override void Awake()
		{
			base.Awake();
			homeUnit = this;
		}
	}
}

// The "garage" scene.
using UnityEngine;

namespace Play
{
	public static class GarageScene
	{
		public static void Register()
		{
			Host.RegisterScene("garage", Build);
		}

		static void Build()
		{
		}
	}
}

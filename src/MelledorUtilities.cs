namespace MelledorUtilities
{
	public static class MelledorExtensions
	{
		public static int ToInt(this bool value)
		{
			return value ? 1 : 0;
		}

		/// <summary>
		/// Any non-zero value is true.
		/// </summary>
		public static bool ToBool(this int value)
		{
			return value != 0;
		}
	}
}

/// <summary>
/// Nine paint colors; Black is 0 and the default, Gray is 8.
/// </summary>
public enum PaintColor
{
	Black	 = 0x00,
	Blue	 = 0x01,
	Green	 = 0x02,
	Orange	 = 0x03,
	Pink	 = 0x04,
	Red		 = 0x05,
	Violet	 = 0x06,
	Yellow	 = 0x07,
	Gray	 = 0x08
}

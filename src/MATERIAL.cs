/// <summary>
/// Five surface materials, numbered zero to four in alphabetical order.
/// </summary>
public enum MATERIAL
{
	GLASS	= 0x00,
	ICE		= 0x01,
	METAL 	= 0x02,
	STONE	= 0x03,
	WOOD	= 0x04
};

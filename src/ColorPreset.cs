/// <summary>
/// UI colours for SubUtill.GetColor / GetHexColor; each value is the colour's 0xRRGGBB code.
/// </summary>
public enum ColorPreset
{
	White = 0xFFFFFF,
	Red = 0xFF3333,
	Green = 0x33FF33,
	Yellow = 0xFFFF33,
}

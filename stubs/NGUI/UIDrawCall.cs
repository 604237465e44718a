// Stand-in for the NGUI widget library: only the clipping kinds of a draw call.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}

using System.Collections.Generic;

/// <summary>
/// The compiled task that a download sends; the compiler that fills it is not part of these files.
/// </summary>
public static class TSKCompiler
{
	public static List<byte> binList = new List<byte>();
}

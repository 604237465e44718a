/// <summary>
/// Splits strings at colons, commas or bars, keeping any empty parts between separators.
/// </summary>
public static class Tool
{
	public static string[] SplitColon(string str)
	{
		return str.Split(':');
	}

	public static string[] SplitComma(string str)
	{
		return str.Split(',');
	}

	public static string[] SplitBar(string str)
	{
		return str.Split('|');
	}
}

/// <summary>
/// A value that a coroutine hands back to the one that started it.
/// </summary>
public class CoroutineString
{
	public string data;
}

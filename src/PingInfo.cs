/// <summary>
/// What a controller told of itself in its answer to a ping.
/// </summary>
public class PingInfo
{
	public int modelNumber;
	public int firmwareVersion;

	public override string ToString()
	{
		return string.Format("Model : {0}, Firmware : {1}", modelNumber, firmwareVersion);
	}
}

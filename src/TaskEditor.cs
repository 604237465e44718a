/// <summary>
/// The main window of the task editor.
/// </summary>
public class TaskEditor : GUIMainBase
{
	public ProgressWindow progressWindow;
	public PortWindow portWindow;
}

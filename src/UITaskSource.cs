/// <summary>
/// The list of the program's lines, over two more backgrounds.
/// </summary>
public class UITaskSource : UIItemsRootControl
{
	public UIWidget originalBackground;
	public UIWidget background2;
}

/*
 * Indexed get and set of UI values; SetData returns the object so calls chain.
 */
namespace RPlus
{
	public interface IUiGetSet
	{
		IUiGetSet SetData(int idx, object data);
		string GetData(int idx);
	}
}

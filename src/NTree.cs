/// <summary>
/// A generic tree, named by the TreeVisitor delegate.
/// </summary>
public class NTree<T>
{
}

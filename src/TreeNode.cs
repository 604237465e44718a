public delegate void TreeVisitor<T>(NTree<T> node, int depth);

public interface TreeNodeCallback {
	int handleTreeNode(TreeNode node);
}

/// <summary>
/// Return codes of handleTreeNode that steer how far a walk continues.
/// </summary>
public static class TreeNodeCallbackConst {
	public const int CONTINUE = 0;
	public const int CONTINUE_SIBLING = 1;// 형제 노드까지만 돌림
	public const int CONTINUE_PARENT = 2;// 부모까지만 돌림
	public const int BREAK = 3;
}

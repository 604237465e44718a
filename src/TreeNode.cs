using System.Collections.Generic;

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

/// <summary>
/// A node of the block tree of a task program: one line, and the lines of its block as children.
/// </summary>
public class TreeNode {
	private Element _element;
	private TreeNode _parent;
	private List<TreeNode> _children = new List<TreeNode>();

	public TreeNode(Element element) {
		_element = element;
	}

	public TreeNode addChild(Element element) {
		TreeNode child = new TreeNode(element);
		child._parent = this;
		_children.Add(child);
		return child;
	}

	public bool hasChild() {
		return _children.Count > 0;
	}

	public TreeNode getLastChild() {
		return hasChild() ? _children[_children.Count - 1] : null;
	}

	public TreeNode getParent() {
		return _parent;
	}

	public bool isRoot() {
		return _parent == null;
	}

	public TreeNode getRoot() {
		TreeNode node = this;
		while (!node.isRoot()) {
			node = node._parent;
		}
		return node;
	}

	public void clear() {
		_children.Clear();
	}

	public Element getElement() {
		return _element;
	}

	/// <summary>
	/// Hands each node below this one to the callback, in order; this node itself is not visited.
	/// </summary>
	public void walkTree(TreeNodeCallback callback) {
		walkChildren(callback);
	}

	// False when the walk was broken off.
	private bool walkChildren(TreeNodeCallback callback) {
		for (int ix = 0; ix < _children.Count; ++ix) {
			int code = callback.handleTreeNode(_children[ix]);
			if (code == TreeNodeCallbackConst.BREAK) {
				return false;
			}
			if (code == TreeNodeCallbackConst.CONTINUE_PARENT) {
				return true;
			}
			if (code == TreeNodeCallbackConst.CONTINUE && !_children[ix].walkChildren(callback)) {
				return false;
			}
		}
		return true;
	}

	public override string ToString() {
		return _element.toString() + TSK.KEYWORD.NewLine;
	}
}

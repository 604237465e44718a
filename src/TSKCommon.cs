/*
 * Holds the loaded program as shared static state: a flat list of line elements (srcList) and a
 * tree (srcTree) built from it by nesting lines under block statements. Loading from a TextReader
 * reads a header of version, an optional cm_version and platform, rewrites the parameters of older
 * documents into the current layout, and then builds the tree from the finished list. Tree queries
 * pass callback objects to walkTree, and those callbacks write into shared static buffers, so each
 * query clears its buffer before walking. The name and number checks decide whether a string can
 * serve as an identifier or a numeric value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class TSKCommon
{
	/// <summary>
	/// Invoked on every assignment to Platform, even when the value does not change.
	/// </summary>
	public static Action onChangePlatform;

	/// <summary>
	/// Newest document version. Loading rejects higher versions and migrates parameters for lower
	/// ones.
	/// </summary>
	public const float DocVersion = 4f;

	public const int MaxLineCount = 1200;

	/// <summary>
	/// Taken from the header of the last loaded document. ClearSrc does not reset it.
	/// </summary>
	private static float _version = DocVersion;

	private static string _platform = string.Empty;

	private static string _platformVersion = "1.0";

	public static string currentSourceName = string.Empty;

	public static TreeNode srcTree = new TreeNode(new Element());

	public static List<Element> srcList = new List<Element>();

	/// <summary>
	/// Output buffer that the SrcTreeToString callback appends to.
	/// </summary>
	private static string srcString = string.Empty;

	/// <summary>
	/// These lists are written by the nested callback classes during walkTree and are returned as
	/// sorted copies.
	/// </summary>
	private static List<string> funcArray = new List<string>();

	private static List<string> labelArray = new List<string>();

	private static List<string> varArray = new List<string>();

	public static float Version
	{
		get
		{
			return _version;
		}
	}

	public static string Platform
	{
		get
		{
			return _platform;
		}
		// Assigning the same value still raises onChangePlatform.
		set
		{
			if (_platform != value)
			{
				_platform = value;
			}
			if (onChangePlatform != null)
			{
				onChangePlatform();
			}
		}
	}

	public static string PlatformVersion
	{
		get
		{
			return _platformVersion;
		}
		set
		{
			_platformVersion = value;
		}
	}

	/// <summary>
	/// ClearSrc empties Platform, so this is false after a clear until a document is loaded.
	/// </summary>
	public static bool IsOpen
	{
		get
		{
			if (!string.IsNullOrEmpty(Platform) && !string.IsNullOrEmpty(PlatformVersion))
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Uses long.Parse with the current culture, so a sign and surrounding whitespace are accepted.
	/// "-12" gives true, while "1.5" and values beyond the long range give false. A null string
	/// throws at the Length check instead of returning false.
	/// </summary>
	public static bool isNumber(string str)
	{
		if (str.Length == 0)
		{
			return false;
		}
		try
		{
			long.Parse(str);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Rejects an empty string, any listed symbol anywhere, a leading ASCII digit and any space.
	/// Underscore is not in the list, so "_count2" passes and "2count" fails.
	/// </summary>
	public static bool checkName(string str)
	{
		char[] symbols = new char[31]
		{
			'`', '~', '!', '@', '#', '$', '%', '^', '&', '*',
			'(', ')', '-', '+', '=', '{', '}', '[', ']', ':',
			';', '\'', '"', '<', '>', ',', '.', '?', '/', '|',
			'\\'
		};
		char[] digits = new char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		if (str.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < symbols.Length; i++)
		{
			if (str.IndexOf(symbols[i]) >= 0)
			{
				return false;
			}
		}
		for (int j = 0; j < digits.Length; j++)
		{
			if (str[0] == digits[j])
			{
				return false;
			}
		}
		if (str.IndexOf(' ') >= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies the same rules as checkName through IndexOfAny. The digit test searches only index 0
	/// with a count of 1.
	/// </summary>
	public static bool CheckNameString(string newName)
	{
		char[] symbols = new char[31]
		{
			'`', '~', '!', '@', '#', '$', '%', '^', '&', '*',
			'(', ')', '-', '+', '=', '{', '}', '[', ']', ':',
			';', '\'', '"', '<', '>', ',', '.', '?', '/', '|',
			'\\'
		};
		char[] digits = new char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		if (newName.Length == 0)
		{
			return false;
		}
		if (newName.IndexOfAny(symbols) >= 0)
		{
			return false;
		}
		if (newName.IndexOfAny(digits, 0, 1) >= 0)
		{
			return false;
		}
		if (newName.IndexOfAny(new char[1] { ' ' }) >= 0)
		{
			return false;
		}
		return true;
	}

	public static bool CheckNumberString(string newNumber)
	{
		if (isNumber(newNumber))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The number test runs first, so "123" is accepted as a number even though the name rules
	/// reject a leading digit.
	/// </summary>
	public static bool CheckNameOrNumberString(string newNameOrNumber)
	{
		if (CheckNumberString(newNameOrNumber))
		{
			return true;
		}
		if (CheckNameString(newNameOrNumber))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The range is inclusive and applies only to numbers. With 0..255, "300" fails while "abc"
	/// passes as a name.
	/// </summary>
	public static bool CheckNameOrNumberString(string newNameOrNumber, long minValue, long maxValue)
	{
		if (CheckNumberString(newNameOrNumber))
		{
			long number = long.Parse(newNameOrNumber);
			if (number < minValue || number > maxValue)
			{
				return false;
			}
			return true;
		}
		if (CheckNameString(newNameOrNumber))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// treeNode is a cursor. BEGIN moves it into the last child, which is the statement that opened
	/// the block, so BEGIN, the body and END all become children of that statement. For "if, begin,
	/// x, end" the root gets "if" and "if" gets begin, x and end.
	/// </summary>
	public static TreeNode makeSrcTree(List<Element> list)
	{
		TreeNode treeNode = new TreeNode(new Element());
		// Set after an enabled statement that can own a block. If the next line is not BEGIN, that
		// line becomes an implicit one-statement body.
		bool blockPending = false;
		try
		{
			for (int i = 0; i < list.Count; i++)
			{
				Element element = list[i];
				if (element.command == TSKCommand.COMMAND.BEGIN)
				{
					if (treeNode.hasChild())
					{
						treeNode = treeNode.getLastChild();
					}
					treeNode.addChild(element);
					blockPending = false;
					continue;
				}
				// Blank, disabled and comment lines step back up but leave the flag set. The next
				// line therefore descends into the same statement again.
				if (blockPending)
				{
					if (treeNode.hasChild())
					{
						treeNode = treeNode.getLastChild();
					}
					treeNode.addChild(element);
					if (element.lineState == TSKCommand.LINESTATE.ENABLE && TSKCommand.canHaveBlock(element.command))
					{
						blockPending = true;
					}
					else if (element.lineState == TSKCommand.LINESTATE.DISABLE || element.lineState == TSKCommand.LINESTATE.BLANK || element.command == TSKCommand.COMMAND.COMMENT)
					{
						if (!treeNode.isRoot())
						{
							treeNode = treeNode.getParent();
						}
					}
					else
					{
						// The synthetic end closes the implicit body. It exists only in the tree
						// and not in srcList.
						treeNode.addChild(new Element("o end"));
						if (!treeNode.isRoot())
						{
							treeNode = treeNode.getParent();
						}
						blockPending = false;
					}
					continue;
				}
				if (element.command == TSKCommand.COMMAND.END)
				{
					treeNode.addChild(element);
					if (!treeNode.isRoot())
					{
						treeNode = treeNode.getParent();
					}
					continue;
				}
				treeNode.addChild(element);
				if (element.lineState == TSKCommand.LINESTATE.ENABLE && TSKCommand.canHaveBlock(element.command))
				{
					blockPending = true;
				}
			}
		}
		catch (Exception ex)
		{
			// Any exception stops the build, and the tree built so far is returned.
			Debug.LogError(ex.Message);
		}
		// Returns the root wherever the cursor stopped, so unbalanced BEGIN/END lines still yield
		// the whole tree.
		return treeNode.getRoot();
	}

	public static TreeNode makeSrcTree(TextReader reader)
	{
		if (reader == null)
		{
			return srcTree;
		}
		srcTree.clear();
		try
		{
			string line = reader.ReadLine();
			// A missing header line makes line null and throws here. Only IOException is caught,
			// so this error and the thrown INVALID_TSK_FILE and VERSION_MISMATCH errors reach the
			// caller.
			string[] tokens = line.Split(' ');
			if (tokens[0].IndexOf("version") == -1)
			{
				throw new Exception("INVALID_TSK_FILE");
			}
			// A comma is replaced with a dot before the invariant parse, so "2,05" reads as 2.05.
			_version = float.Parse(tokens[1].Replace(',', '.'), CultureInfo.InvariantCulture);
			if (_version > DocVersion)
			{
				throw new Exception("VERSION_MISMATCH");
			}
			// Only documents newer than 2.06 carry a cm_version line in second place.
			if (_version > 2.06f)
			{
				line = reader.ReadLine();
				tokens = line.Split(' ');
				if (tokens[0].IndexOf("cm_version") == -1)
				{
					throw new Exception("INVALID_TSK_FILE");
				}
				PlatformVersion = tokens[1];
			}
			else
			{
				PlatformVersion = "1.0";
			}
			line = reader.ReadLine();
			tokens = line.Split(' ');
			if (tokens[0].IndexOf("platform") == -1)
			{
				throw new Exception("INVALID_TSK_FILE");
			}
			// Legacy platform keywords are mapped to controller names, and any other value is kept
			// as written.
			switch (tokens[1])
			{
			case "ollo":
				Platform = "CM-100";
				break;
			case "bioloid":
				Platform = "CM-5";
				break;
			case "bioloid2":
				Platform = "CM-510";
				break;
			default:
				Platform = tokens[1];
				break;
			}
			// These platforms force PlatformVersion to 2.0, overriding the header.
			if (Platform == "CM-150" || Platform == "CM-200" || Platform == "OpenCM7.0" || Platform == "OpenCM9.04" || Platform == "OpenCM10.0" || Platform == "CM-50")
			{
				PlatformVersion = "2.0";
			}
			srcList.Clear();
			int lineNumber = 1;
			while ((line = reader.ReadLine()) != null)
			{
				// Lines that do not start with -, o or x are skipped and do not advance
				// lineNumber.
				if (!line.StartsWith("-") && !line.StartsWith("o") && !line.StartsWith("x"))
				{
					continue;
				}
				Element element = new Element(lineNumber, line);
				// The branches form an else-if chain, so each parameter gets only the first
				// rewrite whose version and shape match.
				if (_version < DocVersion)
				{
					for (int i = 0; i < element.paramList.Count; i++)
					{
						string[] fields = element.paramList[i].Split(':');
						if (_version < 2.01f && fields.Length == 4 && fields[1] == "custom")
						{
							element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":w:" + fields[2] + ":" + fields[3]);
						}
						else if (_version < 2.03f && fields.Length == 4 && fields[1] == "balance")
						{
							string customParam = fields[0] + ":custom:";
							// "a:balance:3:40" becomes "a:custom:w:3:40". A fourth field other
							// than 38, 40 or 46 gets "b" instead of "w".
							customParam = ((!(fields[3] == "38") && !(fields[3] == "40") && !(fields[3] == "46")) ? (customParam + "b:") : (customParam + "w:"));
							customParam = customParam + fields[2] + ":" + fields[3];
							element.ReplaceParam(i, customParam);
						}
						else if (_version < 2.04f && fields[1] == "cm_custom")
						{
							// Keeps only the first three fields.
							element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":" + fields[2]);
						}
						else if (_version < 2.05f && fields.Length == 4 && fields[1] == "motor3")
						{
							// A fourth field of 26 becomes 28, and any other value becomes 26.
							element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":" + fields[2] + ":" + ((fields[3] == "26") ? "28" : "26"));
						}
						else
						{
							// Documents at 3.0 or later skip the rest. Older ones have addresses
							// mapped to item indices through HwProperty, and unresolved ones fall
							// back to cm_custom or custom forms.
							if (!(_version < 3f))
							{
								continue;
							}
							if (fields[1] == "cm")
							{
								HwMap.Item item = HwProperty.FindHwItemByAddress(fields[1], fields[2]);
								if (item == null)
								{
									element.ReplaceParam(i, $"{fields[0]}:{"cm_custom"}:w:{fields[2]}");
								}
								else
								{
									element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":" + item.itemidx);
								}
							}
							else if (fields[1] == "cm_custom")
							{
								element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":w:" + fields[2]);
							}
							else if (fields[1] == "motion")
							{
								HwMap.Item item = HwProperty.FindHwItemByAddress(fields[1], fields[2]);
								if (item == null || (item.itemidx == "52" && string.IsNullOrEmpty(item.combolist)))
								{
									element.ReplaceParam(i, $"{fields[0]}:{"cm_custom"}:w:{fields[2]}");
								}
								else
								{
									int itemAddress = int.Parse(item.address);
									int address = int.Parse(fields[2]);
									if (itemAddress <= address)
									{
										// Counts item-sized steps from the item's base address.
										// With an item address of 100, a length of 2 and field
										// 106, the index is 3.
										int index = (address - itemAddress) / int.Parse(item.length);
										element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":" + index + ":" + item.itemidx);
									}
									else
									{
										// An address below the item's base is written with index
										// 1.
										element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":1:" + item.itemidx);
									}
								}
							}
							else if (IsOldDynamixelCategory(fields[1]) || fields[1] == "smart" || fields[1] == "player")
							{
								// The address for these categories is in the fourth field, and the
								// second field is kept unchanged.
								HwMap.Item item = HwProperty.FindHwItemByAddress(fields[1], fields[3]);
								if (item == null)
								{
									element.ReplaceParam(i, fields[0] + ":custom:" + fields[2] + ":" + fields[3]);
								}
								else
								{
									element.ReplaceParam(i, fields[0] + ":" + fields[1] + ":" + fields[2] + ":" + item.itemidx);
								}
							}
							else if (fields[1].StartsWith("aux"))
							{
								HwMap.Item hwItemByAuxkey = HwProperty.GetHwItemByAuxkey(fields[1]);
								if (hwItemByAuxkey == null)
								{
									// For fourth-field values other than 0, 1 or 2, the string
									// ends after "w:".
									string customParam = string.Format("{0}:{1}:w:", fields[0], "cm_custom");
									if (fields[3] == "0")
									{
										customParam += "66";
									}
									else if (fields[3] == "1")
									{
										customParam += "60";
									}
									else if (fields[3] == "2")
									{
										customParam += "72";
									}
									element.ReplaceParam(i, customParam);
									continue;
								}
								string auxParam = fields[0] + ":aux:" + fields[2] + ":";
								// aux_servo maps 0, 1 and 2 to fixed indices. Other aux keys use
								// the index of the item found.
								if (fields[1] == "aux_servo")
								{
									if (fields[3] == "0")
									{
										auxParam += "61";
									}
									else if (fields[3] == "1")
									{
										auxParam += "60";
									}
									else if (fields[3] == "2")
									{
										auxParam += "62";
									}
								}
								else
								{
									auxParam += hwItemByAuxkey.itemidx;
								}
								element.ReplaceParam(i, auxParam);
							}
						}
					}
				}
				else
				{
					// A current-version document still gets the "w" inserted into four-field
					// custom parameters.
					for (int j = 0; j < element.paramList.Count; j++)
					{
						string[] fields = element.paramList[j].Split(':');
						if (fields.Length == 4 && fields[1] == "custom")
						{
							element.ReplaceParam(j, fields[0] + ":" + fields[1] + ":w:" + fields[2] + ":" + fields[3]);
						}
					}
				}
				srcList.Add(element);
				// Counts only kept lines, so the numbers are 1-based positions in srcList.
				lineNumber++;
			}
			srcTree = makeSrcTree(srcList);
		}
		catch (IOException ex)
		{
			Debug.LogError(ex.Message);
		}
		return srcTree;
	}

	/// <summary>
	/// Concatenates the ToString of every node in walk order, including synthetic end elements.
	/// </summary>
	public static string srcTreeToString()
	{
		srcString = string.Empty;
		srcTree.walkTree(new SrcTreeToString());
		return srcString;
	}

	/// <summary>
	/// Returns unique names in the default string sort order. The label and variable queries below
	/// work the same way.
	/// </summary>
	public static string[] getFunctionList()
	{
		funcArray.Clear();
		srcTree.walkTree(new GetFunctionList());
		funcArray.Sort();
		return funcArray.ToArray();
	}

	public static string[] getLabelList()
	{
		labelArray.Clear();
		srcTree.walkTree(new GetLabelList());
		labelArray.Sort();
		return labelArray.ToArray();
	}

	public static string[] getVarList()
	{
		varArray.Clear();
		srcTree.walkTree(new GetValList());
		varArray.Sort();
		return varArray.ToArray();
	}

	/// <summary>
	/// Call this after inserting or removing entries in srcList. Both real and virtual numbers
	/// become position + 1, and passing true rebuilds srcTree to match.
	/// </summary>
	public static void UpdateLineNumber(bool remakeTree)
	{
		for (int i = 0; i < TSKCommon.srcList.Count; i++)
		{
			TSKCommon.srcList[i].realLineNumber = i + 1;
			TSKCommon.srcList[i].virtualLineNumber = i + 1;
		}
		if (remakeTree)
		{
			srcTree = TSKCommon.makeSrcTree(TSKCommon.srcList);
		}
	}

	/// <summary>
	/// Sets PlatformVersion to "2.0" rather than empty and raises onChangePlatform through the
	/// Platform setter.
	/// </summary>
	public static void ClearSrc()
	{
		Platform = string.Empty;
		PlatformVersion = "2.0";
		srcTree.clear();
		srcList.Clear();
		currentSourceName = string.Empty;
	}

	/// <summary>
	/// Produces a comment, a blank, main, begin, three blanks and end. It neither renumbers the
	/// lines nor rebuilds the tree.
	/// </summary>
	public static void DefaultSrc()
	{
		Debug.Log("TSKCommon.DefaultSrc();");
		ClearSrc();
		srcList.Add(new Element(TSKCommand.makeStmt(TSKCommand.COMMAND.COMMENT)));
		srcList.Add(new Element());
		srcList.Add(new Element(TSKCommand.makeStmt(TSKCommand.COMMAND.MAIN)));
		srcList.Add(new Element(TSKCommand.makeStmt(TSKCommand.COMMAND.BEGIN)));
		srcList.Add(new Element());
		srcList.Add(new Element());
		srcList.Add(new Element());
		srcList.Add(new Element(TSKCommand.makeStmt(TSKCommand.COMMAND.END)));
		DateTime now = DateTime.Now;
		string[] fields = srcList[0].paramList[0].Split(':');
		// Keeps the parameter's key and replaces the rest with the localized "Created" text and
		// the month/day/year.
		srcList[0].paramList[0] = string.Format("{0}:{1} : {2} / {3} / {4}", fields[0], SingletonBase<Localization>.Instance.Get("Created"), now.Month, now.Day, now.Year);
	}

	public static void MinimumSrc()
	{
		Debug.Log("make line 50");
		// Pads to 50 lines, then guarantees a blank last line. A list of 50 or more lines ending
		// in a non-blank line gains one more.
		while (srcList.Count < 50)
		{
			srcList.Add(new Element());
		}
		if (srcList.Count == 0 || srcList[srcList.Count - 1].lineState != TSKCommand.LINESTATE.BLANK)
		{
			srcList.Add(new Element());
		}
		UpdateLineNumber(true);
	}

	public static bool IsControllerCategory(string category)
	{
		if (!(category == "cm") && !(category == "motion"))
		{
			return category == "aux";
		}
		return true;
	}

	/// <summary>
	/// Covers old and new Dynamixel categories, smart, player and the literal "dynamixel".
	/// </summary>
	public static bool IsModuleCategory(string category)
	{
		if (!IsDynamixelCategory(category) && !(category == "smart") && !(category == "player"))
		{
			return category == "dynamixel";
		}
		return true;
	}

	public static bool IsOldDynamixelCategory(string category)
	{
		if (!(category == "motor") && !(category == "motor2") && !(category == "motor3") && !(category == "s1"))
		{
			return category == "ir_array";
		}
		return true;
	}

	public static bool IsNewDynamixelCategory(string category)
	{
		if (!(category == "motor4"))
		{
			return category == "motor5";
		}
		return true;
	}

	public static bool IsDynamixelCategory(string category)
	{
		if (!IsOldDynamixelCategory(category))
		{
			return IsNewDynamixelCategory(category);
		}
		return true;
	}

	/// <summary>
	/// Every callback returns CONTINUE, so walkTree visits the whole tree.
	/// </summary>
	private class SrcTreeToString : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			TSKCommon.srcString += node.ToString();
			return TreeNodeCallbackConst.CONTINUE;
		}
	}

	private class GetFunctionList : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			if (node.getElement().lineState != TSKCommand.LINESTATE.ENABLE)
			{
				return TreeNodeCallbackConst.CONTINUE;
			}
			if (node.getElement().command == TSKCommand.COMMAND.FUNCTION)
			{
				// The name is the second colon field of the first parameter. Names failing
				// checkName and duplicates are dropped.
				string[] fields = node.getElement().paramList[0].Split(':');
				if (TSKCommon.checkName(fields[1]) && !TSKCommon.funcArray.Contains(fields[1]))
				{
					TSKCommon.funcArray.Add(fields[1]);
				}
			}
			return TreeNodeCallbackConst.CONTINUE;
		}
	}

	private class GetLabelList : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			if (node.getElement().lineState != TSKCommand.LINESTATE.ENABLE)
			{
				return TreeNodeCallbackConst.CONTINUE;
			}
			if (node.getElement().command == TSKCommand.COMMAND.LABEL)
			{
				string[] fields = node.getElement().paramList[0].Split(':');
				if (TSKCommon.checkName(fields[1]) && !TSKCommon.labelArray.Contains(fields[1]))
				{
					TSKCommon.labelArray.Add(fields[1]);
				}
			}
			return TreeNodeCallbackConst.CONTINUE;
		}
	}

	private class GetValList : TreeNodeCallback
	{
		/// <summary>
		/// checkName rejects strings with a leading digit, so numeric operands in these positions
		/// are not listed as variables.
		/// </summary>
		private void CheckAndAdd(string variable)
		{
			if (TSKCommon.checkName(variable) && !TSKCommon.varArray.Contains(variable))
			{
				TSKCommon.varArray.Add(variable);
			}
		}

		public int handleTreeNode(TreeNode node)
		{
			if (node.getElement().lineState != TSKCommand.LINESTATE.ENABLE)
			{
				return TreeNodeCallbackConst.CONTINUE;
			}
			if (node.getElement().paramList.Count > 0)
			{
				for (int i = 0; i < node.getElement().paramList.Count; i++)
				{
					string[] fields = Tool.SplitColon(node.getElement().paramList[i]);
					// The variable's position depends on the category: fields 3 and 4 for custom,
					// 3 for cm_custom, 4 for rcustom and pcustom, 2 for var, and a comma list for
					// scrpos0_num.
					if (fields[0] == "param_src" || fields[0] == "param_dest")
					{
						if (fields[1] == "custom")
						{
							CheckAndAdd(fields[3]);
							CheckAndAdd(fields[4]);
						}
						else if (fields[1] == "cm_custom")
						{
							CheckAndAdd(fields[3]);
						}
						else if (fields[1] == "rcustom" || fields[1] == "pcustom")
						{
							CheckAndAdd(fields[4]);
						}
						else if (fields[1] == "var")
						{
							CheckAndAdd(fields[2]);
						}
						else if (fields[1] == "scrpos0_num")
						{
							string[] names = Tool.SplitComma(fields[2]);
							for (int j = 0; j < names.Length; j++)
							{
								CheckAndAdd(names[j]);
							}
						}
					}
					else if (fields[0] == "param_var")
					{
						CheckAndAdd(fields[1]);
					}
				}
			}
			return TreeNodeCallbackConst.CONTINUE;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class TSKCommon
{
	public static Action onChangePlatform;

	public const float DocVersion = 4f;

	public const int MaxLineCount = 1200;

	private static Dictionary<string, int> ok;

	private static float _version = 4f;

	private static string _platform = string.Empty;

	private static string _platformVersion = "1.0";

	public static string currentSourceName = string.Empty;

	public static TreeNode srcTree = new TreeNode(new Element());

	public static List<Element> srcList = new List<Element>();

	private static string srcString = string.Empty;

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
		set
		{
			// onChangePlatform is raised on every assignment, even when the value is unchanged.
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
	/// A program counts as open only when both platform and platform version are set; ClearSrc
	/// leaves the platform empty.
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
	/// Accepts only text that parses as a 64-bit integer, so values beyond the long range and
	/// decimals count as non-numbers.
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
	/// A name must be non-empty, must not start with a digit, and must contain no space or listed
	/// symbol. CheckNameString applies the same rules.
	/// </summary>
	public static bool checkName(string str)
	{
		char[] array = new char[31]
		{
			'`', '~', '!', '@', '#', '$', '%', '^', '&', '*',
			'(', ')', '-', '+', '=', '{', '}', '[', ']', ':',
			';', '\'', '"', '<', '>', ',', '.', '?', '/', '|',
			'\\'
		};
		char[] array2 = new char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		if (str.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (str.IndexOf(array[i]) >= 0)
			{
				return false;
			}
		}
		for (int j = 0; j < array2.Length; j++)
		{
			if (str[0] == array2[j])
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

	public static bool CheckNameString(string newName)
	{
		char[] array = new char[31]
		{
			'`', '~', '!', '@', '#', '$', '%', '^', '&', '*',
			'(', ')', '-', '+', '=', '{', '}', '[', ']', ':',
			';', '\'', '"', '<', '>', ',', '.', '?', '/', '|',
			'\\'
		};
		char[] array2 = new char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		if (newName.Length == 0)
		{
			return false;
		}
		if (newName.IndexOfAny(array) >= 0)
		{
			return false;
		}
		if (newName.IndexOfAny(array2, 0, 1) >= 0)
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
	/// Numbers must lie within minValue to maxValue inclusive; names are accepted without a range
	/// check.
	/// </summary>
	public static bool CheckNameOrNumberString(string newNameOrNumber, long minValue, long maxValue)
	{
		if (CheckNumberString(newNameOrNumber))
		{
			long num = long.Parse(newNameOrNumber);
			if (num < minValue || num > maxValue)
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
	/// Builds the block tree from a flat line list. BEGIN opens a block under the last added node,
	/// END closes it and steps back to the parent; the root is returned even if an exception stops
	/// the build part way.
	/// </summary>
	public static TreeNode makeSrcTree(List<Element> list)
	{
		TreeNode treeNode = new TreeNode(new Element());
		bool flag = false;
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
					flag = false;
					continue;
				}
				// The previous line could take a block but no BEGIN followed, so this line becomes
				// its single-line body.
				if (flag)
				{
					if (treeNode.hasChild())
					{
						treeNode = treeNode.getLastChild();
					}
					treeNode.addChild(element);
					if (element.lineState == TSKCommand.LINESTATE.ENABLE && TSKCommand.canHaveBlock(element.command))
					{
						flag = true;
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
						// A synthetic "o end" closes the implicit one-line block so the tree has
						// the same shape as an explicit BEGIN/END block.
						treeNode.addChild(new Element("o end"));
						if (!treeNode.isRoot())
						{
							treeNode = treeNode.getParent();
						}
						flag = false;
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
					flag = true;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}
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
			string text = reader.ReadLine();
			string[] array = text.Split(' ');
			if (array[0].IndexOf("version") == -1)
			{
				throw new Exception("INVALID_TSK_FILE");
			}
			// The version token may use a comma as decimal separator, so it is normalized to a dot
			// and parsed with the invariant culture; "2,05" and "2.05" both give 2.05.
			_version = float.Parse(array[1].Replace(',', '.'), CultureInfo.InvariantCulture);
			// Files newer than DocVersion are rejected rather than read with rules that do not
			// know their format.
			if (_version > 4f)
			{
				throw new Exception("VERSION_MISMATCH");
			}
			// Only files after 2.06 carry a cm_version line; older files get PlatformVersion
			// "1.0".
			if (_version > 2.06f)
			{
				text = reader.ReadLine();
				array = text.Split(' ');
				if (array[0].IndexOf("cm_version") == -1)
				{
					throw new Exception("INVALID_TSK_FILE");
				}
				PlatformVersion = array[1];
			}
			else
			{
				PlatformVersion = "1.0";
			}
			text = reader.ReadLine();
			array = text.Split(' ');
			if (array[0].IndexOf("platform") == -1)
			{
				throw new Exception("INVALID_TSK_FILE");
			}
			switch (array[1])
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
				Platform = array[1];
				break;
			}
			// These controllers are forced to PlatformVersion "2.0" whatever the cm_version line
			// said.
			if (Platform == "CM-150" || Platform == "CM-200" || Platform == "OpenCM7.0" || Platform == "OpenCM9.04" || Platform == "OpenCM10.0" || Platform == "CM-50")
			{
				PlatformVersion = "2.0";
			}
			srcList.Clear();
			int num = 1;
			while ((text = reader.ReadLine()) != null)
			{
				// Only lines starting with "-", "o" or "x" become elements; all other lines are
				// skipped and do not advance the line number.
				if (!text.StartsWith("-") && !text.StartsWith("o") && !text.StartsWith("x"))
				{
					continue;
				}
				Element element = new Element(num, text);
				// Upgrade rules run oldest first as an else-if chain, so a parameter gets at most
				// one rewrite per load, the first whose version bound and shape match.
				if (_version < 4f)
				{
					for (int i = 0; i < element.paramList.Count; i++)
					{
						string text2 = element.paramList[i];
						string[] array2 = text2.Split(':');
						if (_version < 2.01f && array2.Length == 4 && array2[1] == "custom")
						{
							element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":w:" + array2[2] + ":" + array2[3]);
						}
						else if (_version < 2.03f && array2.Length == 4 && array2[1] == "balance")
						{
							string text3 = array2[0] + ":custom:";
							// A balance parameter becomes a custom word parameter when its address
							// is 38, 40 or 46, otherwise a custom byte parameter.
							text3 = ((!(array2[3] == "38") && !(array2[3] == "40") && !(array2[3] == "46")) ? (text3 + "b:") : (text3 + "w:"));
							text3 = text3 + array2[2] + ":" + array2[3];
							element.ReplaceParam(i, text3);
						}
						else if (_version < 2.04f && array2[1] == "cm_custom")
						{
							element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":" + array2[2]);
						}
						else if (_version < 2.05f && array2.Length == 4 && array2[1] == "motor3")
						{
							// Old motor3 parameters swap address 26 with 28: 26 becomes 28 and any
							// other value becomes 26.
							element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":" + array2[2] + ":" + ((array2[3] == "26") ? "28" : "26"));
						}
						else
						{
							// Files from 3.0 up to below 4.0 need none of the remaining
							// address-to-item rewrites.
							if (!(_version < 3f))
							{
								continue;
							}
							if (array2[1] == "cm")
							{
								HwMap.Item item = HwProperty.FindHwItemByAddress(array2[1], array2[2]);
								if (item == null)
								{
									element.ReplaceParam(i, $"{array2[0]}:{"cm_custom"}:w:{array2[2]}");
								}
								else
								{
									element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":" + item.itemidx);
								}
							}
							else if (array2[1] == "cm_custom")
							{
								element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":w:" + array2[2]);
							}
							else if (array2[1] == "motion")
							{
								HwMap.Item item2 = HwProperty.FindHwItemByAddress(array2[1], array2[2]);
								// Unknown motion addresses, and item 52 without a combo list, fall
								// back to a raw cm_custom word access.
								if (item2 == null || (item2.itemidx == "52" && string.IsNullOrEmpty(item2.combolist)))
								{
									element.ReplaceParam(i, $"{array2[0]}:{"cm_custom"}:w:{array2[2]}");
								}
								else
								{
									int num2 = int.Parse(item2.address);
									int num3 = int.Parse(array2[2]);
									if (num2 <= num3)
									{
										// The index is the element offset within a multi-element
										// item; with address 100, stored address 106 and length 2
										// it gives 3. Addresses below the item start fall back to
										// index 1.
										int num4 = (num3 - num2) / int.Parse(item2.length);
										element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":" + num4 + ":" + item2.itemidx);
									}
									else
									{
										element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":1:" + item2.itemidx);
									}
								}
							}
							else if (IsOldDynamixelCategory(array2[1]) || array2[1] == "smart" || array2[1] == "player")
							{
								HwMap.Item item3 = HwProperty.FindHwItemByAddress(array2[1], array2[3]);
								if (item3 == null)
								{
									element.ReplaceParam(i, array2[0] + ":custom:" + array2[2] + ":" + array2[3]);
								}
								else
								{
									element.ReplaceParam(i, array2[0] + ":" + array2[1] + ":" + array2[2] + ":" + item3.itemidx);
								}
							}
							else if (array2[1].StartsWith("aux"))
							{
								HwMap.Item hwItemByAuxkey = HwProperty.GetHwItemByAuxkey(array2[1]);
								if (hwItemByAuxkey == null)
								{
									// Without an aux item for the key, the port index 0, 1 or 2
									// maps to a cm_custom word at 66, 60 or 72; any other index
									// leaves the address empty.
									string text4 = string.Format("{0}:{1}:w:", array2[0], "cm_custom");
									if (array2[3] == "0")
									{
										text4 += "66";
									}
									else if (array2[3] == "1")
									{
										text4 += "60";
									}
									else if (array2[3] == "2")
									{
										text4 += "72";
									}
									element.ReplaceParam(i, text4);
									continue;
								}
								string text5 = array2[0] + ":aux:" + array2[2] + ":";
								// aux_servo keeps its own item mapping (0, 1, 2 to 61, 60, 62)
								// instead of the item index from the lookup.
								if (array2[1] == "aux_servo")
								{
									if (array2[3] == "0")
									{
										text5 += "61";
									}
									else if (array2[3] == "1")
									{
										text5 += "60";
									}
									else if (array2[3] == "2")
									{
										text5 += "62";
									}
								}
								else
								{
									text5 += hwItemByAuxkey.itemidx;
								}
								element.ReplaceParam(i, text5);
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < element.paramList.Count; j++)
					{
						string text6 = element.paramList[j];
						string[] array3 = text6.Split(':');
						// Version 4 files still insert the "w" width into four-part custom
						// parameters.
						if (array3.Length == 4 && array3[1] == "custom")
						{
							element.ReplaceParam(j, array3[0] + ":" + array3[1] + ":w:" + array3[2] + ":" + array3[3]);
						}
					}
				}
				srcList.Add(element);
				num++;
			}
			// The tree is rebuilt from the new list so srcList and srcTree describe the same
			// program.
			srcTree = makeSrcTree(srcList);
		}
		catch (IOException ex)
		{
			Debug.LogError(ex.Message);
		}
		return srcTree;
	}

	public static string srcTreeToString()
	{
		srcString = string.Empty;
		srcTree.walkTree(new SrcTreeToString());
		return srcString;
	}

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
	/// Real and virtual line numbers are reset to 1-based list positions.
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

	public static void ClearSrc()
	{
		Platform = string.Empty;
		PlatformVersion = "2.0";
		srcTree.clear();
		srcList.Clear();
		currentSourceName = string.Empty;
	}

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
		// The first parameter of the comment line keeps its key and gets a creation note in month
		// / day / year order.
		string[] array = srcList[0].paramList[0].Split(':');
		string text = string.Format("{0}:{1} : {2} / {3} / {4}", array[0], SingletonBase<Localization>.Instance.Get("Created"), now.Month, now.Day, now.Year);
		srcList[0].paramList[0] = text;
	}

	/// <summary>
	/// Pads the program to at least 50 lines and makes sure the last line is blank, so a full list
	/// still ends with an empty line.
	/// </summary>
	public static void MinimumSrc()
	{
		Debug.Log("make line 50");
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

	private class SrcTreeToString : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			TSKCommon.srcString += node.ToString();
			return 0;
		}
	}

	private class GetFunctionList : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			if (node.getElement().lineState != TSKCommand.LINESTATE.ENABLE)
			{
				return 0;
			}
			if (node.getElement().command == TSKCommand.COMMAND.FUNCTION)
			{
				string[] array = node.getElement().paramList[0].Split(':');
				if (TSKCommon.checkName(array[1]) && !TSKCommon.funcArray.Contains(array[1]))
				{
					TSKCommon.funcArray.Add(array[1]);
				}
			}
			return 0;
		}
	}

	private class GetLabelList : TreeNodeCallback
	{
		public int handleTreeNode(TreeNode node)
		{
			if (node.getElement().lineState != TSKCommand.LINESTATE.ENABLE)
			{
				return 0;
			}
			if (node.getElement().command == TSKCommand.COMMAND.LABEL)
			{
				string[] array = node.getElement().paramList[0].Split(':');
				if (TSKCommon.checkName(array[1]) && !TSKCommon.labelArray.Contains(array[1]))
				{
					TSKCommon.labelArray.Add(array[1]);
				}
			}
			return 0;
		}
	}

	private class GetValList : TreeNodeCallback
	{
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
				return 0;
			}
			if (node.getElement().paramList.Count > 0)
			{
				for (int i = 0; i < node.getElement().paramList.Count; i++)
				{
					// Source and destination parameters hold variable names at fixed positions
					// depending on their kind; only entries that pass checkName are listed, each
					// once.
					string[] array = Tool.SplitColon(node.getElement().paramList[i]);
					if (array[0] == "param_src" || array[0] == "param_dest")
					{
						if (array[1] == "custom")
						{
							CheckAndAdd(array[3]);
							CheckAndAdd(array[4]);
						}
						else if (array[1] == "cm_custom")
						{
							CheckAndAdd(array[3]);
						}
						else if (array[1] == "rcustom" || array[1] == "pcustom")
						{
							CheckAndAdd(array[4]);
						}
						else if (array[1] == "var")
						{
							CheckAndAdd(array[2]);
						}
						else if (array[1] == "scrpos0_num")
						{
							string[] array2 = Tool.SplitComma(array[2]);
							for (int j = 0; j < array2.Length; j++)
							{
								CheckAndAdd(array2[j]);
							}
						}
					}
					else if (array[0] == "param_var")
					{
						CheckAndAdd(array[1]);
					}
				}
			}
			return 0;
		}
	}
}

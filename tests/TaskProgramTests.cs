/*
 * Opens task programs through Scene.Open and checks what TSKCommon builds from them: the line
 * list, the text written back, the outline of functions, labels and variables, and whether a file
 * is refused or upgraded by its version. It also covers new and padded programs, statement
 * templates, editor words, name and number checks, and how TreeNode.walkTree obeys the codes its
 * callback returns. The constructor rebuilds the scene before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class TaskProgramTests
{
	/// <summary>
	/// Alongside main and one function, the program holds an if with no block, a disabled (x)
	/// label, and a compute whose custom and screen-position parameters name variables. The
	/// write-back and outline tests both draw on it.
	/// </summary>
	static readonly string[] Program =
	{
		"o // param_text:A test program",
		"o main",
		"o begin",
		"o load param_dest:var:speed param_src:const:dec_num:100",
		"o if param_src:var:speed lop:== param_src:const:dec_num:100 rop:then",
		"o call faddr_dest:Blink",
		"o label laddr_src:Top",
		"x label laddr_src:Hidden",
		"o compute param_dest:custom:w:goal:30 param_src:var:speed aop:+ param_src:scrpos0_num:x,7",
		"o end",
		"o function faddr_src:Blink",
		"o begin",
		"o end",
	};

	public TaskProgramTests()
	{
		Scene.Load();
	}

	[Fact]
	public void AProgramIsOpenedAndWrittenBack()
	{
		Scene.Open("4.0", "CM-530", "1.0", Program);

		Assert.Equal("CM-530", TSKCommon.Platform);
		Assert.Equal("1.0", TSKCommon.PlatformVersion);
		// srcList holds only the 13 lines read. The end that closes the if's one-line body, placed
		// after the call at index 5, appears only when the tree is written back.
		Assert.Equal(Program.Length, TSKCommon.srcList.Count);
		var expected = new List<string>(Program);
		// The if without a block takes the next line as its body, closed by a synthetic end.
		expected.Insert(6, "o end");
		Assert.Equal(string.Join("\n", expected) + "\n", TSKCommon.srcTreeToString());
	}

	[Fact]
	public void TheOutlineListsNamesOnceEachInOrder()
	{
		Scene.Open("4.0", "CM-530", "1.0", Program);

		Assert.Equal(new[] { "Blink" }, TSKCommon.getFunctionList());
		// The disabled Hidden label is not listed.
		Assert.Equal(new[] { "Top" }, TSKCommon.getLabelList());
		// The list is sorted, not kept in order of use: speed comes first in the program and is
		// used three times, yet is listed once, after goal.
		Assert.Equal(new[] { "goal", "speed", "x" }, TSKCommon.getVarList());
	}

	[Fact]
	public void ANewProgramIsMadeAndPadded()
	{
		TSKCommon.DefaultSrc();
		DateTime now = DateTime.Now;

		Assert.False(TSKCommon.IsOpen);
		Assert.Equal(8, TSKCommon.srcList.Count);
		Assert.Equal(string.Format("o // param_text:Created : {0} / {1} / {2}", now.Month, now.Day, now.Year), TSKCommon.srcList[0].toString());
		Assert.Equal("o main", TSKCommon.srcList[2].toString());

		TSKCommon.MinimumSrc();
		Assert.Equal(50, TSKCommon.srcList.Count);
		Assert.Equal(TSKCommand.LINESTATE.BLANK, TSKCommon.srcList[49].lineState);
		// Line numbers start at 1, so the fiftieth line reports 50.
		Assert.Equal(50, TSKCommon.srcList[49].realLineNumber);
		// The text ends with a newline, so splitting it gives 51 parts for 50 lines.
		Assert.Equal(50, TSKCommon.srcTreeToString().Split('\n').Length - 1);

		TSKCommon.ClearSrc();
		Assert.Empty(TSKCommon.srcList);
		Assert.Equal(string.Empty, TSKCommon.srcTreeToString());
	}

	[Fact]
	public void StatementsAndEditorWords()
	{
		Assert.Equal("o load param_dest:? param_src:?", TSKCommand.makeStmt("load"));
		Assert.Equal("o function faddr_src:Name", TSKCommand.makeStmt(TSKCommand.COMMAND.FUNCTION));
		Assert.Equal("Loop While", TSKCommand.getUiText(TSKCommand.COMMAND.WHILE));
		Assert.Equal(TSKCommand.COMMAND.WHILE_1_, TSKCommand.getCommandByUiText(TSKCommand.getUiText(TSKCommand.COMMAND.WHILE_1_)));
		Assert.Equal(TSKCommand.COMMAND.BEGIN, TSKCommand.getCommandByUiText("{"));
		Assert.True(TSKCommand.canHaveBlock("while"));
		// canHaveBlock is false for main even though mustHaveBlock is true, and if may have a
		// block without needing one.
		Assert.False(TSKCommand.canHaveBlock("main"));
		Assert.True(TSKCommand.mustHaveBlock("main"));
		Assert.False(TSKCommand.mustHaveBlock("if"));
	}

	[Fact]
	public void AnUnknownEditorWordThrows()
	{
		Assert.Throws<NotImplementedException>(() => TSKCommand.getCommandByUiText("Jump Around"));
	}

	[Fact]
	public void NameAndNumberChecks()
	{
		Assert.True(TSKCommon.checkName("speed_2"));
		Assert.True(TSKCommon.CheckNameString("speed_2"));
		foreach (string refused in new[] { "", "2speed", "sp-eed", "sp eed" })
		{
			Assert.False(TSKCommon.checkName(refused));
			Assert.False(TSKCommon.CheckNameString(refused));
		}
		Assert.True(TSKCommon.CheckNumberString("-12"));
		Assert.False(TSKCommon.CheckNumberString("1.5"));
		Assert.True(TSKCommon.CheckNameOrNumberString("speed"));
		Assert.False(TSKCommon.CheckNameOrNumberString("1.5"));
	}

	[Fact]
	public void ANumberMustLieInTheRangeAndANameNeedNot()
	{
		// The range is inclusive at both ends. A name passes whatever the range, since only
		// numbers are held to it.
		Assert.True(TSKCommon.CheckNameOrNumberString("10", 0, 10));
		Assert.False(TSKCommon.CheckNameOrNumberString("11", 0, 10));
		Assert.False(TSKCommon.CheckNameOrNumberString("-1", 0, 10));
		Assert.True(TSKCommon.CheckNameOrNumberString("speed", 0, 10));
	}

	[Fact]
	public void AFileWithNoVersionLineOrANewerVersionIsRefused()
	{
		var noVersion = Assert.Throws<Exception>(() => TSKCommon.makeSrcTree(new StringReader("platform CM-530\n")));
		var newer = Assert.Throws<Exception>(() => TSKCommon.makeSrcTree(new StringReader("version 4.1\nplatform CM-530\n")));

		Assert.Equal("INVALID_TSK_FILE", noVersion.Message);
		Assert.Equal("VERSION_MISMATCH", newer.Message);
	}

	// One case for each upgrade rule, by the file's version: the parameter as stored, and as read.
	[Theory]
	[InlineData("2.00", "param_src:custom:1:30", "param_src:custom:w:1:30")]
	[InlineData("2.02", "param_src:balance:1:38", "param_src:custom:w:1:38")]
	[InlineData("2.02", "param_src:balance:1:26", "param_src:custom:b:1:26")]
	[InlineData("2.03", "param_src:cm_custom:26:b", "param_src:cm_custom:26")]
	[InlineData("2.04", "param_src:motor3:1:26", "param_src:motor3:1:28")]
	[InlineData("2.05", "param_src:cm:26", "param_src:cm:1")]
	[InlineData("2.05", "param_src:cm:99", "param_src:cm_custom:w:99")]
	[InlineData("2.05", "param_src:cm_custom:26", "param_src:cm_custom:w:26")]
	[InlineData("2.05", "param_src:motion:106", "param_src:motion:3:54")]
	[InlineData("2.05", "param_src:motion:66", "param_src:cm_custom:w:66")]
	[InlineData("2.05", "param_src:motor:1:30", "param_src:motor:1:103")]
	[InlineData("2.05", "param_src:ir_array:1:99", "param_src:custom:1:99")]
	[InlineData("2.05", "param_src:aux_led:2:0", "param_src:aux:2:63")]
	[InlineData("2.05", "param_src:aux_servo:2:1", "param_src:aux:2:60")]
	[InlineData("2.05", "param_src:aux_motor:2:1", "param_src:cm_custom:w:60")]
	[InlineData("3.00", "param_src:cm:26", "param_src:cm:26")]
	[InlineData("4.0", "param_src:custom:1:30", "param_src:custom:w:1:30")]
	public void OldParametersAreUpgraded(string version, string stored, string read)
	{
		// Only versions above 2.06 get a cm_version line; 2.05 and older open with none.
		Scene.Open(version, "CM-530", float.Parse(version) > 2.06f ? "1.0" : null, "o load param_dest:var:x " + stored);

		// paramList[1] is the source parameter after any upgrade. At 3.00, cm:26 is left alone,
		// while at 2.05 the same text becomes cm:1.
		Assert.Equal(read, TSKCommon.srcList[0].paramList[1]);
	}

	class Recorder : TreeNodeCallback
	{
		public readonly List<string> visited = new List<string>();
		public readonly Dictionary<string, int> codes = new Dictionary<string, int>();

		public int handleTreeNode(TreeNode node)
		{
			string name = node.getElement().paramList[0];
			visited.Add(name);
			// Names with no code set go on with CONTINUE. The root's empty element never reaches
			// the callback, since no expected list includes it.
			return codes.ContainsKey(name) ? codes[name] : TreeNodeCallbackConst.CONTINUE;
		}
	}

	/// <summary>
	/// The walk is depth first, parent before children. The empty name matches no label, so every
	/// node continues. CONTINUE_SIBLING at A skips A's children, CONTINUE_PARENT at A1 skips A2 and
	/// goes on with B, and BREAK at B ends the walk before B1.
	/// </summary>
	[Theory]
	[InlineData("", 0, "A A1 A2 B B1 C")]
	[InlineData("A", TreeNodeCallbackConst.CONTINUE_SIBLING, "A B B1 C")]
	[InlineData("A1", TreeNodeCallbackConst.CONTINUE_PARENT, "A A1 B B1 C")]
	[InlineData("B", TreeNodeCallbackConst.BREAK, "A A1 A2 B")]
	public void TheWalkObeysItsCodes(string at, int code, string visited)
	{
		var root = new TreeNode(new Element());
		TreeNode a = root.addChild(new Element("o label A"));
		a.addChild(new Element("o label A1"));
		a.addChild(new Element("o label A2"));
		// addChild returns the new node, so B1 hangs under B.
		root.addChild(new Element("o label B")).addChild(new Element("o label B1"));
		root.addChild(new Element("o label C"));
		var recorder = new Recorder();
		recorder.codes[at] = code;

		root.walkTree(recorder);

		Assert.Equal(visited, string.Join(" ", recorder.visited));
	}
}

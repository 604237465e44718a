/*
 * Checks lookups in the hardware description, which Scene.Load loads once per run, and the text
 * that UIString makes from values. Before each test the constructor reopens a 4.0 CM-530 program
 * with cm_version 1.0, so platform lookups and TSKCommon.PlatformVersion start from that program,
 * whichever test ran before.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class HardwareTests
{
	public HardwareTests()
	{
		Scene.Load();
		Scene.Open("4.0", "CM-530", "1.0");
	}

	[Fact]
	public void TheDescriptionIsLoadedAndLookedUp()
	{
		Assert.Equal("54", HwProperty.FindHwItemByAddress("motion", "106").itemidx);
		Assert.Equal("103", HwProperty.FindHwItemByAddress("motor", "31").itemidx);
		Assert.Equal("63", HwProperty.GetHwItemByAuxkey("aux_led").itemidx);
		Assert.Equal("66", HwProperty.FindControllerItem("52").address);
		Assert.Equal("37", HwProperty.FindDeviceItem("105").address);
		Assert.Equal("sub_cmsensor", HwProperty.FindSubGroupByItemidx("cm", "2").key);
		Assert.True(HwProperty.ContainsCtItem("54"));
		Assert.False(HwProperty.ContainsCtItem("999"));
		Assert.Equal("Motion offset", HwProperty.FindCtItem("54").name);
		Assert.Equal("bool_num", HwProperty.FindCtItem("3").constant);
		Assert.Equal(new[] { "CM-100", "CM-530" }, HwProperty.GetProducts(Index.ControllerVersion.Ver1).Select(p => p.platform));
		Assert.Equal(new[] { "OpenCM9.04" }, HwProperty.GetProducts(Index.ControllerVersion.Ver2).Select(p => p.name));
		Assert.Equal(6, HwProperty.GetAuxPorts().Count);
		Assert.Equal("aux6", HwProperty.GetAuxPorts()[5].key);
		Assert.Equal(new[] { "cm", "cm_const", "motion", "aux" }, HwProperty.GetControllerDeviceGroups().Select(g => g.key));
		Assert.Equal(20480, HwProperty.GetTaskLimit().max_task_size);

		// After reopening on OpenCM9.04 the answers change: 4 aux ports instead of 6, and a task
		// limit of 26624 instead of 20480.
		Scene.Open("4.0", "OpenCM9.04", "2.0");
		Assert.Equal(4, HwProperty.GetAuxPorts().Count);
		Assert.Equal(26624, HwProperty.GetTaskLimit().max_task_size);
	}

	[Fact]
	public void AControllerListMissingInTheLanguageIsPassedOver()
	{
		Localization.Instance.currentLanguageCode = "de";
		try
		{
			// The private loader is called by name through reflection, and the test passes only if
			// the call throws nothing. Localization.Instance is shared, so the finally puts the
			// language back to en.
			typeof(HwProperty).GetMethod("_LoadProcessController", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}
		finally
		{
			Localization.Instance.currentLanguageCode = "en";
		}
	}

	[Fact]
	public void TheBackwardSearchFindsTheLastSubGroupOfAKey()
	{
		// The key exists in both cm and cm_const. The default call yields cm's subgroup, passing
		// false yields cm_const's, and an unknown key gives null.
		Assert.Same(HwProperty.FindGroup("cm").subGroups[0], HwProperty.FindSubGroup("sub_cmsensor"));
		Assert.Same(HwProperty.FindGroup("cm_const").subGroups[0], HwProperty.FindSubGroup("sub_cmsensor", false));
		Assert.Null(HwProperty.FindSubGroup("sub_nothing"));
	}

	[Fact]
	public void ServoGroupsAreGatheredAndFoundBeforeTheController()
	{
		HwMap.Group servos = HwProperty.FindGroup("dynamixel");

		Assert.Equal(new[] { "motor", "motor2", "motor3", "s1", "ir_array" }, servos.subGroups.Select(s => s.key));
		Assert.Same(HwProperty.FindSubGroup("motor"), servos.subGroups[0]);
		Assert.Equal("sub_cmmotion", HwProperty.FindGroup("motion").subGroups[0].key);
		// Unlike FindSubGroup, FindGroup throws for an unknown key instead of returning null.
		Assert.Throws<KeyNotFoundException>(() => HwProperty.FindGroup("nothing"));
	}

	[Fact]
	public void BinaryShowsSixteenBitsOnVersionOneAndThirtyTwoAfter()
	{
		Assert.Equal("0000 0000 0000 0101", UIString.Value.Binary(5));

		// This is not restored here; the next constructor opens a 1.0 program again. 0x80000005 is
		// a uint, so its top bit shows as the leading 1.
		TSKCommon.PlatformVersion = "2.0";
		Assert.Equal("1000 0000 0000 0000 0000 0000 0000 0101", UIString.Value.Binary(0x80000005));
	}

	[Fact]
	public void ValuesAndTimesAreShown()
	{
		// 1524 is 1024 + 500. Bit 10 set reads as CW and the rest as 500, shown as 500 / 1023 =
		// 48.88%; 500 alone reads as CCW.
		Assert.Equal("CW:500 (48.88%)", UIString.Value.Direction(1524));
		Assert.Equal("CCW:500 (48.88%)", UIString.Value.Direction(500));
		Assert.Equal("Angle : 90", UIString.Value.Angle(90));
		Assert.Equal("Melody length", UIString.Time.BuzzerTime(0xff));
		// Values count tenths of a second, so 30 shows as 3.0s, while 80 shows as 5.0s rather than
		// 8.0s. 0xff gets a name instead of a time.
		Assert.Equal("3.0s", UIString.Time.BuzzerTime(30));
		Assert.Equal("5.0s", UIString.Time.BuzzerTime(80));
		// 135 minutes is 2 × 60 + 15.
		Assert.Equal("135min (02:15)", UIString.Time.CurrentTime(135));
		Assert.Equal(" ID[All IDs]: ", UIString.ControlTable.DxlID("254"));
	}

	[Fact]
	public void ScreenValuesShowTheFieldsOfTheirType()
	{
		long value = 0x03020118;

		// Read from the low byte up, 0x03020118 holds position 0x18, item 1, size 2 and color 3.
		// SCRPOS1 shows one of these fields, SCRPOS3 three and SCRPOS4 all four, and a position
		// byte of 0 reads as Hidden.
		Assert.Equal("[Position:Bottom, right of centre]", UIString.Screen.Default(TSK.KEYWORD.NUM.SCRPOS1_NUM, value));
		Assert.Equal("[Position:Bottom, right of centre],[Item:1],[Size:2]", UIString.Screen.Default(TSK.KEYWORD.NUM.SCRPOS3_NUM, value));
		Assert.Equal("[Position:Hidden],[Item:1],[Size:2],[Color:Orange]", UIString.Screen.Default(TSK.KEYWORD.NUM.SCRPOS4_NUM, 0x03020100));
		Assert.Equal("[Position:x],[Item:1],[Size:0],[Color:Black]", UIString.Screen.Custom("x,1"));
		Assert.Equal("[Instrument:Piano],[Octave:2],[Note:D(3)]", UIString.Instrument.Default(0x010203));
	}

	[Fact]
	public void FlagsAreShownInTheirBitOrder()
	{
		// 0x19 is binary 11001, with bits 0, 3 and 4 set. Each list names those bits its own way,
		// and the IR array counts them from 1.
		Assert.Equal(" U+R+S ", UIString.Flag.Button(0x19));
		Assert.Equal(" U+R+1 ", UIString.Flag.RC100(0x19));
		Assert.Equal(" 1+4+5 ", UIString.Flag.IRArray(0x19));
		Assert.Equal("--", UIString.Flag.Button(0));
	}

	[Fact]
	public void StatesAndItemsAreNamed()
	{
		Assert.Equal("On (1)", UIString.List.Status("bool_num", 1));
		Assert.Equal("Number 7", UIString.List.Items("dec_num", 7));
		Assert.Equal("Two hundred (200)", UIString.List.Items("dec_num", 200));
	}

	[Fact]
	public void AMotionItemWithAComboListShowsItsID()
	{
		Assert.Equal(" ID[3]: Motion offset ", UIString.ControlTable.Motion("3", "54", HwProperty.FindCtItem("54")));
		Assert.Equal(" Motion page ", UIString.ControlTable.Motion("3", "52", HwProperty.FindCtItem("52")));
	}

	[Fact]
	public void ColorsArePackedAsRgb()
	{
		// 0x10 << 16 | 0x20 << 8 | 0xFF gives 0x1020FF.
		Assert.Equal(0x1020FF, ColorUtil.rgb(0x10, 0x20, 0xFF));
	}
}

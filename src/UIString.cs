/*
 * Turns raw task values and control-table entries into short display strings, fetching localized
 * labels from SingletonBase<Localization>.Instance on each call. ControlTable and Custom build
 * item prefixes, Value and Time scale or mask numbers, and List builds localization keys from a
 * category plus an index. Flag lists the set bits, while Screen and Instrument unpack several byte
 * fields from one packed value. Nothing is cached, so a language change shows on the next call,
 * and callers must keep values within the ranges the methods index into.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public static class UIString
{
    /// <summary>
    /// Padding formats: strings built with bothSpaceFormat have one space on each side, while the
    /// "UNKNOWN" fallbacks in CM and Item are unpadded.
    /// </summary>
    private const string bothSpaceFormat = " {0} ";
    private const string leftSpaceFormat = " {0}";

    public const string id254Str = "254";

    public const string zeroStr = "0";
    public const string F0 = "F0";
    public const string F1 = "F1";
    public const string F3 = "F3";

    public const float one = 1f;

    /// <summary>
    /// Seconds per tick for Time.Timer; the fractions below scale tenths, hundredths and
    /// thousandths.
    /// </summary>
    public const float timerTick = 0.128f;
    public const float oneTenth = 1f / 10f;
    public const float oneHundredth = 1f / 100f;
    public const float oneThousandth = 1f / 1000f;

    public static string BroadCastIDStr
    {
        get { return SingletonBase<Localization>.Instance.Get("BroadcastID"); }
    }

    /// <summary>
    /// A missing field defaults to "0", which parses, so a short array gives true with 0. Text such
    /// as "abc" gives false, outValue 0 and outStr "abc", so callers can show the raw text instead.
    /// subParams itself must not be null.
    /// </summary>
    public static bool TryParseParam(string[] subParams, int idx, out long outValue, out string outStr)
        {
            outStr = (subParams.Length > idx) ? subParams[idx] : zeroStr;
            return long.TryParse (outStr, out outValue);
        }

	public static class ControlTable
	{
        public static string CM(HwMap.ControlItem item)
        {
            // Only a null name is handled; item is dereferenced, so it must not be null.
            return (item.name != null) ? string.Format(bothSpaceFormat, item.name) : "UNKNOWN";
        }
		public static string Motion(string id, string itemidx, HwMap.ControlItem item)
		{
			HwMap.Item controllerItem = HwProperty.FindControllerItem(itemidx);
			// An ID prefix is added only when the controller item found for itemidx has a
			// non-empty combolist; otherwise the bare name is shown.
			string itemName = (controllerItem != null && !string.IsNullOrEmpty(controllerItem.combolist)) ? string.Format ("ID[{0}]: {1}", id, item.name) : item.name;
			return (itemName != null) ? string.Format (UIString.bothSpaceFormat, itemName) : "UNKNOWN";
		}

		public static string Aux(string port, HwMap.ControlItem item)
		{
			// Unlike CM, the fallback here is triggered by a null item rather than a null name,
			// and the fallback is padded as " UNKNOWN ".
			return string.Format(bothSpaceFormat, (item != null) ? string.Format("PORT[{0}]:{1}", port, item.name) : "UNKNOWN");
		}

		static public string DxlID(string id)
		{
			// Only the exact string "254" is swapped for the localized broadcast label; "0254" is
			// shown as given.
			return string.Format(" ID[{0}]: ", (id == id254Str) ? BroadCastIDStr : id);
		}

		static public string SmartID()
		{
			return " SMART: ";
		}

		static public string PlayerID()
		{
			return " PLAYER: ";
		}

		public static string Item(HwMap.ControlItem item)
        {
			return (item.name != null) ? string.Format(leftSpaceFormat, item.name) : "UNKNOWN";
		}
	}

	public static class Custom
	{
		public static string Controller(string address, string type)
		{
			return string.Format(" ADDR[{0}({1})] ", address, type);
		}

		public static string External(string id, string address, string type)
		{
			return string.Format(" ID[{0}]: ADDR[{1}({2})] ", id, address, type);
		}
	}

	public static class Value
	{
		static public string Decimal(long value)
		{
			return value.ToString();
		}

		static public string Binary(long value)
		{
			// Keeps the low 32 bits. 1 << i is an int, so at i = 31 it sign-extends to a negative
			// long, but after this mask only bit 31 can match. The output is 16 bits wide on V1
			// and 32 otherwise, grouped in fours: on V1 the value 5 gives "0000 0000 0000 0101".
			value &= 0xffffffff;
			StringBuilder sb = new StringBuilder();

			int endBitCheck = (TSKCommon.PlatformVersion == TSK.KEYWORD.V1) ? 15 : 31;
			for (int i = endBitCheck; i >= 0; --i)
			{
				sb.Append((value & (1 << i)) != 0 ? "1" : "0");
				if (i != 0 && i % 4 == 0)
				{
					sb.Append(" ");
				}
			}
			return sb.ToString();
		}

		static public string Direction(long value)
		{
			// Keeps 11 bits. Subtraction binds tighter than &, so the next line masks with 1023.
			// Bit 10 picks the direction and the low 10 bits the amount: 1524 gives "CW:500
			// (48.88%)".
			value &= 2048 - 1;
			long sdir = value & 1024 - 1;
			return string.Format("{0}:{1} ({2:F2}%)", (value >= 1024) ? "CW" : "CCW", sdir, sdir / 1023f * 100);
		}

		static public string AnglePosition(long value)
		{
			return string.Format("{0}", value);
		}

		static public string Angle(long value)
		{
			// Angle, Length, PositionX and PositionY each put the localized label for the matching
			// category key before the number.
			return string.Format("{0} : {1}", SingletonBase<Localization>.Instance.Get("angle_num"), value);
		}

		static public string Length(long value)
		{
			return string.Format("{0} : {1}", SingletonBase<Localization>.Instance.Get("length_num"), value);
		}

		static public string PositionX(long value)
		{
			return string.Format("{0} : {1}", SingletonBase<Localization>.Instance.Get("xposition_num"), value);
		}

		static public string PositionY(long value)
		{
			return string.Format("{0} : {1}", SingletonBase<Localization>.Instance.Get("yposition_num"), value);
		}
	}

	public static class Time
	{
		public const float buzzerMax = 5f;

		public static string SecondStr
		{
			get { return SingletonBase<Localization>.Instance.Get("Sec"); }
		}


		public static string MinuteStr
		{
			get { return SingletonBase<Localization>.Instance.Get("Min"); }
		}

		public static string Empty
		{
			get { return string.Empty; }
		}

		public static string MelodyTimeStr
		{
			get { return SingletonBase<Localization>.Instance.Get("Melody Time"); }
		}

		static public string Timer(int value)
		{
			// Each tick is 0.128 s, so 10 gives "1.280" followed by the localized seconds label.
			return string.Format("{0:0.000}{1}", timerTick * value, SecondStr);
		}

		static public string HRTimer(int value)
		{
			return string.Format("{0:0.000}{1}", oneThousandth * value, SecondStr);
		}

		static public string SmartTimer(int value)
		{
			return string.Format("{0:0.0}{1}", one * value, SecondStr);
		}

		static public string VibrationTimer(int value)
		{
			return string.Format("{0:0.00}{1}", oneHundredth * value, SecondStr);
		}

		static public string CurrentTime(int value)
		{
			// The value is a count of minutes, also shown split into hours and minutes: 135 gives
			// "135", the minutes label, and " (02:15)".
			int hh = Mathf.FloorToInt(value / 60f);
			int mm = value % 60;
			return string.Format("{0}{1} ({2:00}:{3:00})", value, MinuteStr, hh, mm);
		}

		static public string PowerTimer(int value)
		{
			return string.Format("{0}{1}", value, MinuteStr);
		}

		static public string BuzzerTime(int value)
		{
			// 255 is checked before scaling and shows the melody-time label. Other values are
			// tenths of a second capped at buzzerMax, so 30 shows 3.0 and 80 shows 5.0.
			if (value == 0xff)
				return MelodyTimeStr;

			float seconds = oneTenth * value;
			if (seconds > buzzerMax)
				seconds = buzzerMax;
			return string.Format("{0:0.0}{1}", seconds, SecondStr);
		}
	}

	public static class List
	{
        public static string GetStateUiName(string constType, int stateIndex)
        {
            // The key is the category and the index run together, such as "color_num3".
            return SingletonBase<Localization>.Instance.Get(string.Format("{0}{1}", constType, stateIndex));
        }
		public static string GetStateUiNameWithValue(string constType, int stateIndex, int value)
		{
			return string.Format("{0} ({1})", SingletonBase<Localization>.Instance.Get(string.Format("{0}{1}", constType, stateIndex)), value);
		}
		public static string GetItemUiName(string constType, int stateIndex)
		{
			// Indexes 0 and 200 have their own state keys and show the value in parentheses. Any
			// other index shows the category's own label followed by the number.
			if (stateIndex == 0 || stateIndex == 200)
			{
				return GetStateUiNameWithValue(constType, stateIndex, stateIndex);
			}
			return string.Format("{0} {1}", SingletonBase<Localization>.Instance.Get(constType), stateIndex);
		}

		static public string Status(string constType, int value)
		{
			return GetStateUiNameWithValue(constType, value, value);
		}

		static public string Items(string constType, int value)
		{
			return GetItemUiName(constType, value);
		}

		static public string Channel(string constType, int value)
		{
			// 255 reads state key 9. Other values are their own index, and the raw value is still
			// shown in parentheses.
			int stateIndex = value == 255 ? 9 : value;
			return GetStateUiNameWithValue(constType, stateIndex, value);
		}

		static public string DetectedLineColor(string constType, int value)
		{
			// Line colors start at value 2, so value 2 reads state key 0.
			int stateIndex = value - 2;
			return GetStateUiNameWithValue(constType, stateIndex, value);
		}

		static public string DetectedColor(string constType, int value)
		{
			// Positive values shift down by one, so 1 reads key 0; 0 and negative values keep
			// their own index.
			int stateIndex = (value > 0) ? value -1 : value;
			return GetStateUiNameWithValue(constType, stateIndex, value);
		}
	}

	public static class Flag
	{
		public static string Button(int value)
		{
			// Labels always come out in the order U, D, L, R, S, whatever the bit position, so
			// 0x18 gives " U+S ". With none of these bits set, the result is an unpadded "--".
			List<string> cm_button = new List<string>();
			if ((value & 0x08) == 0x08) cm_button.Add("U");
			if ((value & 0x04) == 0x04) cm_button.Add("D");
			if ((value & 0x02) == 0x02) cm_button.Add("L");
			if ((value & 0x01) == 0x01) cm_button.Add("R");
			if ((value & 0x10) == 0x10) cm_button.Add("S");

			if (cm_button.Count == 0)
			{
				return "--";
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < cm_button.Count; i++)
			{
				if (i > 0)
				{
					sb.Append("+");
				}
				sb.Append(cm_button[i]);
			}

			return string.Format(bothSpaceFormat, sb.ToString());
		}

		public static string RC100(int value)
		{
			// Bits 0 to 9 map in ascending order to U, D, L, R and then 1 to 6, and higher bits
			// are ignored: 0x0021 gives " U+2 ".
			List<string> rc100 = new List<string>();
			if ((value & 0x0001) == 0x0001) rc100.Add("U");
			if ((value & 0x0002) == 0x0002) rc100.Add("D");
			if ((value & 0x0004) == 0x0004) rc100.Add("L");
			if ((value & 0x0008) == 0x0008) rc100.Add("R");
			if ((value & 0x0010) == 0x0010) rc100.Add("1");
			if ((value & 0x0020) == 0x0020) rc100.Add("2");
			if ((value & 0x0040) == 0x0040) rc100.Add("3");
			if ((value & 0x0080) == 0x0080) rc100.Add("4");
			if ((value & 0x0100) == 0x0100) rc100.Add("5");
			if ((value & 0x0200) == 0x0200) rc100.Add("6");

			if (rc100.Count == 0)
			{
				return "--";
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < rc100.Count; i++)
			{
				if (i > 0)
				{
					sb.Append("+");
				}
				sb.Append(rc100[i]);
			}

			return string.Format(bothSpaceFormat, sb.ToString());
		}

		public static string IRArray(int value)
		{
			// Bits 0 to 6 map to the labels 1 to 7, and higher bits are ignored: 0x05 gives " 1+3
			// ".
			List<string> ir_array = new List<string>();
			if ((value & 0x0001) == 0x0001) ir_array.Add("1");
			if ((value & 0x0002) == 0x0002) ir_array.Add("2");
			if ((value & 0x0004) == 0x0004) ir_array.Add("3");
			if ((value & 0x0008) == 0x0008) ir_array.Add("4");
			if ((value & 0x0010) == 0x0010) ir_array.Add("5");
			if ((value & 0x0020) == 0x0020) ir_array.Add("6");
			if ((value & 0x0040) == 0x0040) ir_array.Add("7");

			if (ir_array.Count == 0)
			{
				return "--";
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < ir_array.Count; i++)
			{
				if (i > 0)
				{
					sb.Append("+");
				}
				sb.Append(ir_array[i]);
			}

			return string.Format(bothSpaceFormat, sb.ToString());
		}
	}

	public static class Screen
	{
        public static string DoNotShowStr
        {
            get { return SingletonBase<Localization>.Instance.Get("Do not show"); }
        }

        /// <summary>
        /// Both arrays are re-read from localization and split on every call. Position needs at
        /// least 25 bar-separated entries and Color at least 10 comma-separated ones for the
        /// indexes used below.
        /// </summary>
        public static string[] ColorArray()
        {
            return Tool.SplitComma(SingletonBase<Localization>.Instance.Get("Array.Entries_color"));
        }

        public static string[] PositionArray()
        {
            return Tool.SplitBar(SingletonBase<Localization>.Instance.Get("Array.Screen_position"));
        }

		static string Position(long position)
		{
			// Positions 1 to 25 index the array one-based; 0 and any out-of-range value show the
			// do-not-show label.
			return string.Format("[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Position"), (position > 0 && position < 26) ? PositionArray()[position - 1]: DoNotShowStr);
		}

		static string Position(string position)
		{
			return string.Format("[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Position"), position);
		}

		static string Item(long item)
		{
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Item"), item);
		}

		static string Item(string item)
		{
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Item"), item);
		}

		static string Size(long size)
		{
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Size"), size);
		}

		static string Size(string size)
		{
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Size"), size);
		}

		static string Color(long color)
		{
			// Colors 1 to 9 index the array directly and every other value falls back to entry 0,
			// so entry 0 doubles as the default.
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Color"), (color > 0 && color < 10) ? ColorArray()[color] : ColorArray()[0]);
		}

		static string Color(string color)
		{
			return string.Format(",[{0}:{1}]", SingletonBase<Localization>.Instance.Get("Color"), color);
		}

		static public string Default(string constType, long value)
		{
			// The low byte is always the position. SCRPOS2_NUM adds the item from byte 1,
			// SCRPOS3_NUM also the size from byte 2, and SCRPOS4_NUM also the color from byte 3.
			// For SCRPOS3_NUM, 0x00050203 gives position 3, item 2 and size 5.
			StringBuilder uiName = new StringBuilder();

			uiName.Append(Position(value & 0x000000ff));
			if ((constType == TSK.KEYWORD.NUM.SCRPOS2_NUM) || (constType == TSK.KEYWORD.NUM.SCRPOS3_NUM) || (constType == TSK.KEYWORD.NUM.SCRPOS4_NUM))
			{
				uiName.Append(Item((value & 0x0000ff00) >> 8));
			}
			if ((constType == TSK.KEYWORD.NUM.SCRPOS3_NUM) || (constType == TSK.KEYWORD.NUM.SCRPOS4_NUM))
			{
				uiName.Append(Size((value & 0x00ff0000) >> 16));
			}
			if (constType == TSK.KEYWORD.NUM.SCRPOS4_NUM)
			{
				uiName.Append(Color((value & 0xff000000) >> 24));
			}

			return uiName.ToString();
		}

		static public string Custom(string param)
		{
			// Fields are position, item, size and color, split on commas. A field that parses as a
			// number goes through the numeric overload and other text is shown as written. A
			// missing field counts as 0, so "3" alone gives position 3, item 0, size 0 and the
			// default color.
			string[] fields = Tool.SplitComma(param);
			long position, item, size, color;
			string positionText, itemText, sizeText, colorText;
			StringBuilder uiName = new StringBuilder();

			if (TryParseParam(fields, 0, out position, out positionText))
			{
				uiName.Append(Position(position));
			}
			else
			{
				uiName.Append(Position(positionText));
			}
			if (TryParseParam(fields, 1, out item, out itemText))
			{
				uiName.Append(Item(item));
			}
			else
			{
				uiName.Append(Item(itemText));
			}
			if (TryParseParam(fields, 2, out size, out sizeText))
			{
				uiName.Append(Size(size));
			}
			else
			{
				uiName.Append(Size(sizeText));
			}
			if (TryParseParam(fields, 3, out color, out colorText))
			{
				uiName.Append(Color(color));
			}
			else
			{
				uiName.Append(Color(colorText));
			}

			return uiName.ToString();
		}
	}

	public static class Instrument
	{
        public static string InsturmentStr
        {
            get { return SingletonBase<Localization>.Instance.Get("Instrument"); }
        }

		public static string OctaveStr
		{
			get { return SingletonBase<Localization>.Instance.Get("Octave"); }
		}

		public static string ScaleStr
		{
			get { return SingletonBase<Localization>.Instance.Get("Musical_scale"); }
		}

		public static string[] InstrumentArray()
		{
			return Tool.SplitComma(SingletonBase<Localization>.Instance.Get("Array.Musical_instrument"));
		}

		public static string[] OctaveArray()
		{
			// Fixed labels, so Octave accepts only 1 to 10.
			return new string[] {"1", "2", "3", "4", "5", "6", "7", "8", "9", "10"};
		}
		
		public static string[] ScaleArray()
		{
			return Tool.SplitComma(SingletonBase<Localization>.Instance.Get("Array.Musical_scale"));
		}

		static string Type(long instrument)
		{
			return string.Format("[{0}:{1}]", InsturmentStr, InstrumentArray()[instrument - 1]);
		}

		static string Octave(long octave)
		{
			return string.Format(",[{0}:{1}]", OctaveStr, OctaveArray()[octave - 1]);
		}

		static string Scale(long scale)
		{
			return string.Format(",[{0}:{1}({2})]", ScaleStr, ScaleArray()[scale - 1], scale);
		}

		static public string Default(long value)
		{
			// Byte 2 is the instrument, byte 1 the octave and byte 0 the scale, each one-based, so
			// a zero or too-large byte makes the array index throw. 0x00010403 shows instrument
			// entry 0, octave "4", and scale entry 2 followed by "(3)".
			StringBuilder uiName = new StringBuilder();
			uiName.Append(Type((value & 0x00ff0000) >> 16));
			uiName.Append(Octave((value & 0x0000ff00) >> 8));
			uiName.Append(Scale((value & 0x000000ff)));

			return uiName.ToString();
		}
	}
}

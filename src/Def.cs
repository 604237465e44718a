/*
 * Shared constants for the rest of the program. The Index enums name table columns. The packet
 * enums give byte offsets, instruction codes and result codes. The remaining enums and delegates
 * carry UI, input and connection states. Nothing here holds state or runs code, but other code
 * depends on the numeric values, so reordering or renumbering members changes what it reads and
 * writes.
 */
using UnityEngine;

public static class Index
{
	/// <summary>
	/// Each enum in Index lists the columns of one table, and its last member Count equals the
	/// number of columns before it; for example, Controller.Count is 2.
	/// </summary>
	public enum Controller { Name, Product, Count }
	public enum ControllerVersion { Ver1, Ver2 }

	public enum ExampleCategory { ColorImage, WhiteImage, Data, Count }
	public enum ExampleLevel { Name, Data, Count }
	public enum ExampleSource { Name, Data, Count }

	public enum HomeSubTab { Example, Recently, Preferences, About }
	public enum RecentlyPath { Name, Count }

	/// <summary>
	/// None is -1 so that Instruction starts at 0 and the tab members keep indices 0 to 4.
	/// </summary>
	public enum OutlineTab { None = -1, Instruction, Variable, Function, Search, Error }

	public enum SourceContent { Elements, Count }
	public enum SourceIndex { Number, Count }

	public enum Instruction { Name, Command, Count }
	public enum ParamParse { Type, Category, Param1, Param2, Param3 }

	public enum Variable { Name, Count }

	public enum Function { Name, Count }

	public enum Context { Name, ShortCut, ClickAction, Count }
	public enum Port { Type, Name, Count }

	// NOTO: 여기서 행이 몇 행 이냐가 중요함. 1행 2행...
	public enum Error { LineNumber, Message, Count }

	public enum Result { LineNumber, Source, ResultElement, Count }

	public enum Selection { Content, Count }

	public enum StateItem { Name, Count }

	public enum ParameterItem { Icon, Name, ItemIndex, Address, Extra, Count }
	public enum ParameterCate { Icon, Name, Key, Count }

	public enum Popup { Content, Count }

	public enum MonitorLine { Content, Count }

	public enum MainTab { Home, Programming, Monitor }
}

/// <summary>
/// Values 1, 2 and 4 are separate bits, though the enum carries no Flags attribute.
/// </summary>
public enum ControllerMode { Play = 1, Manager = 2, Bootloader = 4 }

/// <summary>
/// Byte offsets into a packet: three header bytes, one reserved byte, the ID, the length as low
/// then high byte, the instruction, and parameters from offset 8 on.
/// </summary>
public enum PKT_INDEX
{
	HEADER0 = 0,
	HEADER1 = 1,
	HEADER2 = 2,
	RESERVED = 3,
	ID = 4,
	LENGTH_L = 5,
	LENGTH_H = 6,
	INSTRUCTION = 7,
	PARAMETER = 8,
}

public enum COMM_RESULT
{
	UNKNOWN = 0,
	TX_SUCCESS = 1,
	TX_FAIL = 2,
	RX_SUCCESS = 3,
	RX_TIMEOUT = 4,
	RX_CORRUPT = 5,
}

public enum INSTRUCTION
{
	PING			= 1,
	READ			= 2,
	WRITE			= 3,
	REG_WRITE		= 4,
	ACTION			= 5,
	FACTORY_RESET	= 6,
	REBOOT			= 8,

	SYSTEM_WRITE	= 13,
	SYSTEM_WRITE_STREAM = 14,

	STATUS			= 85,

	READ_STREAM		= 114,
	WRITE_STREAM	= 115,

	SYNC_READ		= 130,
	SYNC_WRITE		= 131,
	BULK_READ    	= 146,
	BULK_WRITE   	= 147,
}

public enum ERROR
{
	FAIL_ERROR = 1,
	INSTRUCTION_ERROR = 2,
	CRC_ERROR = 3,
	DATA_RANGE_ERROR = 4,
	DATA_LENGTH_ERROR = 5,
	DATA_LIMIT_ERROR = 6,
}

public enum Address_Dynamixel
{
	ID = 3,
	TorqueEnable = 24,
	GoalPosition = 30,
	MovingSpeed = 32,
	PresentPosition = 37
}

public enum Address_Controller
{
	ControllerMode = 21,
	MotionPlayPage = 66,
	MotionPlayStatus = 68,
	MotionOffset = 100,
}

public enum BluetoothGeneration
{
	None,
	Classic,
	BLE,
}

public enum TextIconType
{
	NOT_USE,

	parenthesis1,
	parenthesis2,
	bracket1,
	bracket2,
	
	load,
	
							equal,
							notEqual,
							bigger,
							biggerEqual,
							smaller,
							smallerEqual,
	
	and,
	and2,
	or,
	or2,
	
	plus,
	minus,
	product,
	division,
	percent
}

/// <summary>
/// Members are added rather than ORed, so Alt_Ctrl is 11, Alt_Shift is 101, Ctrl_Shift is 110 and
/// Alt_Ctrl_Shift is 111, one decimal digit per key.
/// </summary>
[System.Flags]
public enum KeyCombine
{
	None  = 0,
	Alt   = 1,
	Ctrl  = 10,
	Shift = 100,

	Alt_Ctrl       = Alt+Ctrl,
	Alt_Shift      = Alt+Shift,
	Ctrl_Shift     = Ctrl+Shift,
	Alt_Ctrl_Shift = Alt+Ctrl+Shift,
}

public enum KeyOption
{
	None,
	Down,
	Press,
	Up,
}

/// <summary>
/// Each value is 2 raised to the number of bits, from 2^9 = 512 up to 2^12 = 4096.
/// </summary>
public enum MotorResolution
{
	Bits9 = 512,
	Bits10 = 1024,
	Bits11 = 2048,
	Bits12 = 4096,
}

public enum NumericUiType {
	Decimal,
	Hex,
	Degree,
	Percent,
	Time,
	Nothing,
}

public delegate void Task();

public delegate void ControlValueEvent(float value);
public delegate void AngleSliderEvent(float angle);


public enum ColorState
{
	Disabled, Idle, Hovered, Pressed, Selected1, Selected2
}

public enum ButtonState
{
	Idle, MouseOvered, Pressed
}

public enum SortOrder
{
	None = 0,
	AscendingString = 1,
	DesendingString = 2,
	AscendingInt = 3,
	DesendingInt = 4,
	AscendingFloat = 5,
	DesendingFloat = 6
}

public enum SelectedState
{
	Deselected = 0,
	Selected1 = 1,
	Selected2 = 2,
}

/// <summary>
/// Hover, Press, Scroll and Drag are the single bits 1, 2, 4 and 8; each combined member is their
/// sum, so All is 15.
/// </summary>
[System.Flags]
public enum EventMask { None  = 0, Hover = 1, Press = 2, Scroll = 4, Drag = 8,
						Hover_Press = (Hover+Press),				Hover_Scroll = (Hover+Scroll), Hover_Drag = (Hover+Drag),
						Press_Scroll = (Press+Scroll),				Press_Drag = (Press+Drag),
						Scroll_Drag = (Scroll+Drag),
						Hover_Press_Scroll = (Hover+Press+Scroll),	Press_Scroll_Drag = (Press + Scroll + Drag),
						Scroll_Drag_Hover = (Scroll + Drag + Hover),All = (Hover+Press+Scroll+Drag) }


public enum EnableState
{
	Enabled	= 0,
	Disabled = 1,
}

public enum ConnectState
{
	None = 0,
	Connecting = 1,
	Waiting = 2,
	Connected = 3,
	Disconnected = 4,
	LostConnection = 5,
}

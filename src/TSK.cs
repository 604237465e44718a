/*
 * Shared string and color constants: data-type names, syntax colors, keyword tokens,
 * value-category keys, UI field labels and XML names. The only values that depend on runtime state
 * are the two ShowTypes arrays in TYPE, and they are chosen once when that class is first
 * initialized. Other code compares raw strings against these constants, so their values, not their
 * member names, are what must match. Several values also appear as identical literals in UIString,
 * so changing one here does not change those copies.
 */
using UnityEngine;
using System;

public static class TSK
	{
		/// <summary>
		/// Parallel arrays: index i in FullTypes, FullShowTypes and Datatypes refers to the same
		/// type, and each V1 array is the first two entries of its full counterpart. Reordering one
		/// array means reordering all of them.
		/// </summary>
		public static class TYPE
	{
		public static string[] FullTypes = new string[] { "Byte", "Word", "DWord" };
		public static string[] V1Types = new string[] { "Byte", "Word" };

		/// <summary>
		/// Chosen once during static initialization from PlatformPluginsManager.IsComputer. When it
		/// is true the single-letter labels are used, otherwise the full names; a later change to
		/// that flag is not seen.
		/// </summary>
		public static string[] FullShowTypes = PlatformPluginsManager.IsComputer ? new string[] { "B", "W", "D" } : new string[] { "Byte", "Word", "DWord" };
		public static string[] V1ShowTypes = PlatformPluginsManager.IsComputer ? new string[] { "B", "W" }: new string[] { "Byte", "Word" };
		/// <summary>
		/// Lower-case short forms in the same order as FullTypes, so Datatypes[2] is "dw", matching
		/// "DWord".
		/// </summary>
		public static string[] Datatypes = new string[] { "b", "w", "dw" };
	}
		/// <summary>
		/// Declared as Color32 byte values and stored as Color, so each channel is converted to the
		/// 0-1 range; Keyword's blue channel of 255 becomes 1.0. These are mutable static fields,
		/// so an assignment anywhere changes the color for every reader.
		/// </summary>
		public static class COLOR {
            public static Color Default = Color.black;
            public static Color Keyword = new Color32(50, 50, 255, 255);
            public static Color Comment = new Color32(50, 150, 50, 255);
            public static Color Disable = new Color32(111, 111, 111, 255);

            public static Color Function = new Color32(255, 134, 0, 255);
            public static Color Label = new Color32(150, 100, 150, 255);
            public static Color Variable = new Color32(255, 50, 50, 255);
            public static Color Const = new Color32(0, 137, 174, 255);

            public static Color ItemBack = new Color32(255, 251, 193, 255);
            public static Color Item = Color.black;
            public static Color Selected = new Color32(145, 205, 208, 255);
            /// <summary>
            /// Alpha is zero, so drawing with this color shows nothing, whatever its RGB values.
            /// </summary>
            public static Color Transparent = new Color32(0, 0, 0, 0);
        }

		/// <summary>
		/// Tokens and keys are compared as exact strings, so case and spacing are part of each
		/// value. Some values are shared: BLANK and MINUS are both "-", so a string equal to one
		/// always equals the other.
		/// </summary>
		public static class KEYWORD
		{
			public const string NewLine = "\n";
			public const string UNKNOWN = "UNKNOWN";
			public const string LOW = "LOW";
			public const string HIGH = "HIGH";

			public const string CCW = "CCW";
			public const string CW = "CW";

			public const string TRUE = "TRUE";
			public const string FALSE = "FALSE";
			
			/// <summary>
			/// These letters are the same labels that UIString.Flag.Button writes for its button
			/// bits.
			/// </summary>
			public const string U = "U";
			public const string D = "D";
			public const string L = "L";
			public const string R = "R";
			public const string S = "S";
			
			/// <summary>
			/// Same value as the "--" the UIString.Flag methods return when no listed bit is set.
			/// </summary>
			public const string NUM_NONE = "--";
			/// <summary>
			/// Digits 0 to 7 held as text, not as numbers.
			/// </summary>
			public const string NUM0 = "0";
			public const string NUM1 = "1";
			public const string NUM2 = "2";
			public const string NUM3 = "3";
			public const string NUM4 = "4";
			public const string NUM5 = "5";
			public const string NUM6 = "6";
			public const string NUM7 = "7";

            public const string ENABLE = "o";
            public const string DISABLE = "x";

			public const string BLANK = "-";
			
			public const string EQUAL_SINGLE = "=";
			/// <summary>
			/// PLUS_SPACE carries its own surrounding spaces. PLUS has the same value as the
			/// separator the Flag formatters put between labels.
			/// </summary>
			public const string PLUS_SPACE= " + ";
			public const string PLUS = "+";
			public const string MINUS = "-";
			public const string STAR = "*";
			public const string SLASH = "/";
			public const string PERCENT = "%";
			public const string AND = "&";
			public const string AND2 = "&&";
			public const string OR = "|";
			public const string OR2 = "||";
			
			public const string EQUAL = "==";
			public const string NOT_EQUAL = "!=";
			public const string GREATER = ">";
			public const string GREATER_EQUAL = ">=";
			public const string LESS = "<";
			public const string LESS_EQUAL = "<=";
			
			public const string QUESTION = "?";
			
			public const string ON = "ON";
			public const string OFF = "OFF";
			
			public const string SPACE = " ";
			
			/// <summary>
			/// UIString.Value.Binary compares TSKCommon.PlatformVersion with V1 to show 16 bits
			/// instead of 32; any other version string gets 32.
			/// </summary>
			public const string V1 = "1.0";
			public const string V2 = "2.0";
			
			/// <summary>
			/// Display names for boards. The text of CM_100A is "CM-101" and that of CM100A is
			/// "CM101", so use the constant rather than building the text from the member name.
			/// </summary>
			public const string CM_510 = "CM-510";
			public const string CM_530 = "CM-530";
			public const string CM_100 = "CM-100";
			public const string CM_100A = "CM-101";
			public const string CM_150 = "CM-150";
			public const string CM_5 = "CM-5";
			public const string CM_200 = "CM-200";
			public const string CM_700 = "CM-700";
			public const string CM_50 = "CM-50";
			public const string OPENCM70 = "OpenCM7.0";
			public const string OPENCM904 = "OpenCM9.04";
			public const string OPENCM10 = "OpenCM10.0";
			
			public const string CM100 = "CM100";
			public const string CM100A = "CM101";
			
			public const string OLLO = "ollo";
			public const string BIOLOID = "bioloid";
			public const string BIOLOID2 = "bioloid2";
			
			/// <summary>
			/// Lower-case keys whose values mirror their member names.
			/// </summary>
			public const string PARAM_SRC = "param_src";
			public const string PARAM_DEST = "param_dest";
			public const string PARAM_VAR = "param_var";
			public const string PARAM_TEXT = "param_text";
			
			public const string LADDR_SRC = "laddr_src";
			public const string LADDR_DEST = "laddr_dest";
			public const string FADDR_SRC = "faddr_src";
			public const string FADDR_DEST = "faddr_dest";
			public const string AOP = "aop";
			public const string LOP = "lop";
			public const string ROP = "rop";
			
			public const string UNDEFINE = "undefine";
			
			public const string VERSION = "version";
			
			public const string AUX = "aux";
			public const string AUX_CUSTOM = "aux_custom";
			public const string AUX_SERVO = "aux_servo";
			
			public const string MOTION = "motion";
			public const string MOTOR = "motor";
			public const string MOTOR2 = "motor2";
			public const string MOTOR3 = "motor3";
			public const string MOTOR4 = "motor4";
			public const string MOTOR5 = "motor5";

            public const string S1 = "s1";
			public const string IR_ARRAY = "ir_array";
			
			public const string CM_BUTTON = "cm_button";
			public const string RC100 = "rc100";
			
			// Variable (var)| constant (const)| Custom (custom)| Register (R_custom)| Parameter (P_custom)
			public const string VAR = "var";
			/// <summary>
			/// The R_CUSTOM and P_CUSTOM values drop the underscore that their member names have.
			/// </summary>
			public const string CONST = "const";
			public const string CUSTOM = "custom";
			public const string R_CUSTOM = "rcustom";
			public const string P_CUSTOM = "pcustom";
            public const string CM_CUSTOM = "cm_custom";

            // CM Sensor| CM Sensor(const)| Dynamixel Status| Dynamixel Status(const)	
            public const string CM = "cm";
			/// <summary>
			/// Each *_CONST value is its base key with "_const" appended.
			/// </summary>
			public const string CM_CONST = "cm_const";
            public const string SMART = "smart";
            public const string SMART_CONST = "smart_const";
            public const string PLAYER = "player";
            public const string PLAYER_CONST = "player_const";
            public const string DYNAMIXEL = "dynamixel";
			public const string DYNAMIXEL_CONST = "dynamixel_const";

            public const string COMMON = "common";

            /// <summary>
            /// Category keys sharing the "smart" prefix, each distinct from SMART itself.
            /// </summary>
            public const string SMARTCAMERA = "smartcamera";
            public const string SMARTVISION = "smartvision";
            public const string SMARTDISPLAY = "smartdisplay";
            public const string SMARTMEDIA = "smartmedia";
            public const string SMARTSENSOR = "smartsensor";
            public const string SMARTETC = "smartetc";

			/// <summary>
			/// Sub-category keys, all prefixed "sub_cm".
			/// </summary>
			public const string SUB_CMSENSOR = "sub_cmsensor";
            public const string SUB_CMMOTION = "sub_cmmotion";
            public const string SUB_CMMELODY = "sub_cmmelody";
            public const string SUB_CMREMOCON = "sub_cmremocon";
            public const string SUB_CMTIMER = "sub_cmtimer";
            public const string SUB_CMETC = "sub_cmetc";
			
			/// <summary>
			/// Status tokens in upper case, unlike the lower-case statement keywords that follow.
			/// </summary>
			public const string INVALID_TSK_FILE = "INVALID_TSK_FILE";
			public const string VERSION_MISMATCH = "VERSION_MISMATCH";
			
			/// <summary>
			/// Statement keywords in lower case. WHILE_1 includes its parentheses, so it is a
			/// separate token and not WHILE followed by an argument.
			/// </summary>
			public const string START = "start";
			public const string IF = "if";
			public const string CONTIF = "contif";
			public const string ELSEIF = "elseif";
			public const string THEN = "then";
			public const string ELSE = "else";
			public const string LOAD = "load";
			public const string LABEL = "label";
			public const string JUMP = "jump";
			public const string COMPUTE = "compute";
			public const string WHILE = "while";
			public const string WHILE_1 = "while(1)";
			public const string FOR = "for";
			public const string BREAK = "break";
			public const string WAIT = "wait";
			public const string CALLBACK = "callback";
			public const string FUNCTION = "function";
			public const string CALL = "call";
			public const string RETURN = "return";
			public const string MAIN = "main";
			
			/// <summary>
			/// The comment marker is the two-character token "//".
			/// </summary>
			public const string COMMENT = "//";
			
			public const string END = "end";
			public const string BEGIN = "begin";
			public const string EXIT = "exit";
			public const string CODE_END = "code_end";
			public const string CALLBACK_RETURN = "callback_return";
			
			/// <summary>
			/// Paired names: each RDEV_ value is its DEV_ value with an "r" prefix, across the cc,
			/// cv, vv and vc variants.
			/// </summary>
			public const string DEV_CC = "dev_cc";
			public const string RDEV_CC = "rdev_cc";
			public const string DEV_CV = "dev_cv";
			public const string RDEV_CV = "rdev_cv";
			public const string DEV_VV = "dev_vv";
			public const string RDEV_VV = "rdev_vv";
			public const string DEV_VC = "dev_vc";
			public const string RDEV_VC = "rdev_vc";
			
			/// <summary>
			/// Single-character delimiter tokens for braces and parentheses.
			/// </summary>
			public const string BRACKET1 = "{";
			public const string BRACKET2 = "}";
			public const string PARENTHESIS1 = "(";
			public const string PARENTHESIS2 = ")";


			/// <summary>
			/// Value-category keys. UIString.Screen.Default compares its constType with the
			/// SCRPOS2_NUM to SCRPOS4_NUM values to decide how many packed fields to show.
			/// UIString.Value passes the strings of ANGLE_NUM, LENGTH_NUM, XPOSITION_NUM and
			/// YPOSITION_NUM as literal localization keys, so those values must stay in step.
			/// </summary>
			public static class NUM
			{
				
				public const string BOOL_NUM = "bool_num";
				public const string BIN_NUM = "bin_num";
				public const string PORT_NUM = "port_num";
				public const string DIR_NUM = "dir_num";
				public const string MELODY_NUM = "melody_num";
				public const string PLAYINST_NUM = "playinst_num";
				public const string SCALE_NUM = "scale_num";
				public const string TIMER_NUM = "timer_num";
				public const string HRTIMER_NUM = "hrtimer_num";
				public const string BUZZERTIME_NUM = "buzzertime_num";
				public const string POWERSAVE_NUM = "powersave_num";

                public const string COLOR_NUM = "color_num";
                public const string CHANNEL_NUM = "channel_num";
                public const string DEC_NUM = "dec_num";
                public const string POSITION_NUM = "position_num";
                public const string LED_NUM = "led_num";
                public const string BUTTON_NUM = "button_num";
                public const string RC100_NUM = "rc100_num";
                /// <summary>
                /// Separate key from RC100_NUM; the two are not interchangeable in comparisons.
                /// </summary>
                public const string RC100Z_NUM = "rc100z_num";
                public const string IRARRAY_NUM = "irarray_num";
                /// <summary>
                /// Five distinct keys. Of these, only 2, 3 and 4 change the output of
                /// UIString.Screen.Default.
                /// </summary>
                public const string SCRPOS0_NUM = "scrpos0_num";
                public const string SCRPOS1_NUM = "scrpos1_num";
                public const string SCRPOS2_NUM = "scrpos2_num";
                public const string SCRPOS3_NUM = "scrpos3_num";
                public const string SCRPOS4_NUM = "scrpos4_num";
                public const string SMARTCONNECTION_NUM = "smartconnection_num";
                public const string SCRROT_NUM = "scrrot_num";
                public const string CAMCHO_NUM = "camcho_num";
                public const string CAMFUN_NUM = "camfun_num";
                public const string LINCOL_NUM = "lincol_num";
                public const string VIDCAP_NUM = "vidcap_num";
                public const string PHOCAP_NUM = "phocap_num";
                public const string DETCOL_NUM = "detcol_num";
                public const string IMG_NUM = "img_num";
                public const string TXT_NUM = "txt_num";
                public const string AUDIO_NUM = "audio_num";
                public const string VIDEO_NUM = "video_num";
                public const string VIDEOPAU_NUM = "videopau_num";
                public const string VOICE_NUM = "voice_num";
                public const string SMSNUM_NUM = "smsnum_num";
                public const string MSG_NUM = "msg_num";
                public const string FLASH_NUM = "flash_num";
                public const string APP_NUM = "app_num";
                public const string GESTURE_NUM = "gesture_num";
                public const string SMARTTIME_NUM = "smarttime_num";
                public const string CURTIME_NUM = "curtime_num";
                public const string VIBTIME_NUM = "vibtime_num";
                public const string VIBSTAT_NUM = "vibstat_num";
                public const string MAILFUN_NUM = "mailfun_num";
                public const string MAILSTAT_NUM = "mailstat_num";
                public const string VISIBLE_NUM = "visible_num";
                public const string TOUCHED_NUM = "touched_num";
                public const string PRESSED_NUM = "pressed_num";
                public const string FLIP_NUM = "flip_num";
                public const string COLLISION_NUM = "collision_num";
                public const string FOREGROUNDLIB_NUM = "foregroundlib_num";
                public const string BACKGROUNDLIB_NUM = "backgroundlib_num";
                public const string COLORLIB_NUM = "colorlib_num";
                public const string SOUNDLIB_NUM = "soundlib_num";
                public const string TEXTLIB_NUM = "textlib_num";
                public const string ANGLE_NUM = "angle_num";
                public const string LENGTH_NUM = "length_num";
                public const string XPOSITION_NUM = "xposition_num";
                public const string YPOSITION_NUM = "yposition_num";
            }

			/// <summary>
			/// Values match the literal localization keys "Position", "Item", "Size" and "Color"
			/// used by UIString.Screen.
			/// </summary>
			public static class UI
			{
				public const string Position = "Position";
				public const string Item = "Item";
				public const string Size = "Size";
				public const string Color = "Color";
			}

			/// <summary>
			/// Element and attribute names for XML reading. XML names are case-sensitive, so type
			/// and Type, and item and Item, are separate keys and must not be merged.
			/// </summary>
			public static class XML
			{
				public const string Device = "Device";
				public const string BaseInfo = "BaseInfo";
				public const string PortInfo = "PortInfo";
				public const string Group = "Group";
				public const string SubGroup = "SubGroup";
				public const string itemidx = "itemidx";
				public const string key = "key";
				public const string name = "name";
				public const string icon = "icon";
				public const string length = "length";
				public const string type = "type";
				public const string Type = "Type";
                public const string offset = "offset";
                public const string item = "item";
				public const string Item = "Item";
                public const string rw = "rw";
                public const string R = "R";
                public const string W = "W";
                public const string ui = "ui";
                public const string tooltip = "tooltip";
                public const string address = "address";
                public const string increase = "increase";
                public const string combolist = "combolist";

                public const string port = "port";

                /// <summary>
                /// TaskLimit is the element name; the three max_ constants after it are lower-case
                /// names.
                /// </summary>
                public const string TaskLimit = "TaskLimit";
                public const string max_callback_size = "max_callback_size";
				public const string max_num_of_var = "max_num_of_var";
                public const string max_task_size = "max_task_size";
            }
        }
    }

/*
 * Maps script commands and line states between three forms: the enum values, the fixed keywords
 * stored in script text, and the labels shown in the UI, which come from the Localization
 * singleton. Element uses getLineState, getCommand and their string counterparts to parse and
 * write lines. makeStmt builds a new statement line from the state "o", the command keyword and a
 * default placeholder for each parameter the command takes, through makeParamStr, makeParams and
 * makeParam. canHaveBlock, mustHaveBlock and IsCondition group commands by whether they open a
 * block or carry a condition.
 */
using UnityEngine;

public class TSKCommand
{
    /// <summary>
    /// DUMMY is first, so it is the default value of an unset COMMAND field and what getCommand
    /// returns for any unknown keyword; the numeric order also feeds Element's hash, so reordering
    /// changes hash values.
    /// </summary>
    public enum COMMAND
    {
        DUMMY,
        MAIN,
        EXIT,
        BEGIN,
        END,
        COMMENT,
        COMPUTE,
        LOAD,
        LABEL,
        JUMP,
        IF,
        ELSEIF,
        ELSE,
        WHILE_1_,
        WHILE,
        FOR,
        BREAK,
        WAIT,
        CALLBACK,
        FUNCTION,
        CALL,
        RETURN
    }

    /// <summary>
    /// Written as "o", "x" and "-" in script text; getLineState maps any other token, "-" included,
    /// to BLANK.
    /// </summary>
    public enum LINESTATE
    {
        ENABLE,
        DISABLE,
        BLANK
    }

    /// <summary>
    /// Each kind becomes one "name:value" placeholder token in makeParam, where the name part is
    /// the enum name in lower case.
    /// </summary>
    public enum PARAM
    {
        PARAM_TEXT,
        PARAM_SRC,
        PARAM_DEST,
        FADDR_SRC,
        FADDR_DEST,
        LADDR_SRC,
        LADDR_DEST,
        PARAM_VAR,
        AOP,
        LOP,
        ROP
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "O" or an empty token both give BLANK.
    /// </summary>
    public static LINESTATE getLineState(string strState)
    {
        if (strState == "o")
        {
            return LINESTATE.ENABLE;
        }
        else if (strState == "x")
        {
            return LINESTATE.DISABLE;
        }
        return LINESTATE.BLANK;
    }

    /// <summary>
    /// Inverse of getLineState for all three values, so a state survives a write and read round
    /// trip.
    /// </summary>
    public static string getLineStateString(LINESTATE state)
    {
        if (state == LINESTATE.ENABLE)
        {
            return "o";
        }
        else if (state == LINESTATE.DISABLE)
        {
            return "x";
        }
        return "-";
    }

    /// <summary>
    /// Keyword to enum by exact string comparison. "while(1)" is a single keyword and has to appear
    /// with no space inside it, because Element splits lines on spaces. Unknown keywords give DUMMY
    /// instead of an error.
    /// </summary>
    public static COMMAND getCommand(string strCommand)
    {
        if (strCommand == "main")
        {
            return COMMAND.MAIN;
        }
        else if (strCommand == "exit")
        {
            return COMMAND.EXIT;
        }
        else if (strCommand == "begin")
        {
            return COMMAND.BEGIN;
        }
        else if (strCommand == "end")
        {
            return COMMAND.END;
        }
        else if (strCommand == "//")
        {
            return COMMAND.COMMENT;
        }
        else if (strCommand == "compute")
        {
            return COMMAND.COMPUTE;
        }
        else if (strCommand == "load")
        {
            return COMMAND.LOAD;
        }
        else if (strCommand == "label")
        {
            return COMMAND.LABEL;
        }
        else if (strCommand == "jump")
        {
            return COMMAND.JUMP;
        }
        else if (strCommand == "if")
        {
            return COMMAND.IF;
        }
        else if (strCommand == "elseif")
        {
            return COMMAND.ELSEIF;
        }
        else if (strCommand == "else")
        {
            return COMMAND.ELSE;
        }
        else if (strCommand == "while(1)")
        {
            return COMMAND.WHILE_1_;
        }
        else if (strCommand == "while")
        {
            return COMMAND.WHILE;
        }
        else if (strCommand == "for")
        {
            return COMMAND.FOR;
        }
        else if (strCommand == "break")
        {
            return COMMAND.BREAK;
        }
        else if (strCommand == "wait")
        {
            return COMMAND.WAIT;
        }
        else if (strCommand == "callback")
        {
            return COMMAND.CALLBACK;
        }
        else if (strCommand == "function")
        {
            return COMMAND.FUNCTION;
        }
        else if (strCommand == "call")
        {
            return COMMAND.CALL;
        }
        else if (strCommand == "return")
        {
            return COMMAND.RETURN;
        }
        else
        {
            return COMMAND.DUMMY;
        }
    }

    /// <summary>
    /// Returns the label shown in the editor: localized text for word commands and fixed symbols
    /// for braces, comments, assignments and labels.
    /// </summary>
    public static string getUiText(COMMAND cmd)
    {
        Localization local = SingletonBase<Localization>.Instance;
        switch (cmd)
        {
            case COMMAND.MAIN:
                return local.Get("cmd_main");
            case COMMAND.EXIT:
                return local.Get("cmd_exit");
            case COMMAND.BEGIN:
                return "{";
            case COMMAND.END:
                return "}";
            case COMMAND.COMMENT:
                return "// ";
            case COMMAND.COMPUTE:
                return " = ";
            case COMMAND.LOAD:
                return " = ";
            case COMMAND.LABEL:
                return " :";
            case COMMAND.JUMP:
                return local.Get("cmd_jump");
            case COMMAND.IF:
                return local.Get("cmd_if");
            case COMMAND.ELSEIF:
                return local.Get("cmd_elseif");
            case COMMAND.ELSE:
                return local.Get("cmd_else");
            case COMMAND.WHILE_1_:
                return local.Get("cmd_while_1");
            case COMMAND.WHILE:
                return local.Get("cmd_while");
            case COMMAND.FOR:
                return local.Get("cmd_for");
            case COMMAND.BREAK:
                return local.Get("cmd_break");
            case COMMAND.WAIT:
                return local.Get("cmd_wait");
            case COMMAND.CALLBACK:
                return local.Get("cmd_callback");
            case COMMAND.FUNCTION:
                return local.Get("cmd_function");
            case COMMAND.CALL:
                return local.Get("cmd_call");
            case COMMAND.RETURN:
                return local.Get("cmd_return");
        }

        // Reached only for values without a case, which among the enum's values is only DUMMY.
        throw new System.NotImplementedException("해당 타입은 지원하지않음 " + cmd);
    }

    /// <summary>
    /// Reverse of getUiText, tried in order with each localized label looked up again on every
    /// call; if two labels were equal the earlier branch wins, and text matching no label throws
    /// rather than returning DUMMY.
    /// </summary>
    public static COMMAND getCommandByUiText(string uiText)
    {
        Localization local = SingletonBase<Localization>.Instance;

        if (uiText == local.Get("cmd_main"))
        {
            return COMMAND.MAIN;
        }
        else if (uiText == local.Get("cmd_exit"))
        {
            return COMMAND.EXIT;
        }
        else if (uiText == "{")
        {
            return COMMAND.BEGIN;
        }
        else if (uiText == "}")
        {
            return COMMAND.END;
        }
        else if (uiText == "// ")
        {
            return COMMAND.COMMENT;
        }
        else if (uiText == " = ")
        {
            return COMMAND.COMPUTE;
        }
        else if (uiText == " = ")
        {
            return COMMAND.LOAD;
        }
        else if (uiText == " :")
        {
            return COMMAND.LABEL;
        }
        else if (uiText == local.Get("cmd_jump"))
        {
            return COMMAND.JUMP;
        }
        else if (uiText == local.Get("cmd_if"))
        {
            return COMMAND.IF;
        }
        else if (uiText == local.Get("cmd_elseif"))
        {
            return COMMAND.ELSEIF;
        }
        else if (uiText == local.Get("cmd_else"))
        {
            return COMMAND.ELSE;
        }
        else if (uiText == local.Get("cmd_while_1"))
        {
            return COMMAND.WHILE_1_;
        }
        else if (uiText == local.Get("cmd_while"))
        {
            return COMMAND.WHILE;
        }
        else if (uiText == local.Get("cmd_for"))
        {
            return COMMAND.FOR;
        }
        else if (uiText == local.Get("cmd_break"))
        {
            return COMMAND.BREAK;
        }
        else if (uiText == local.Get("cmd_wait"))
        {
            return COMMAND.WAIT;
        }
        else if (uiText == local.Get("cmd_callback"))
        {
            return COMMAND.CALLBACK;
        }
        else if (uiText == local.Get("cmd_function"))
        {
            return COMMAND.FUNCTION;
        }
        else if (uiText == local.Get("cmd_call"))
        {
            return COMMAND.CALL;
        }
        else if (uiText == local.Get("cmd_return"))
        {
            return COMMAND.RETURN;
        }

        throw new System.NotImplementedException("해당 타입은 지원하지않음 " + uiText);
    }

    /// <summary>
    /// Keyword written into script text and the inverse of getCommand; DUMMY gives an empty string,
    /// which getCommand maps back to DUMMY.
    /// </summary>
    public static string getCommandString(COMMAND cmd)
    {
        switch (cmd)
        {
            case COMMAND.MAIN:
                return "main";
            case COMMAND.EXIT:
                return "exit";
            case COMMAND.BEGIN:
                return "begin";
            case COMMAND.END:
                return "end";
            case COMMAND.COMMENT:
                return "//";
            case COMMAND.COMPUTE:
                return "compute";
            case COMMAND.LOAD:
                return "load";
            case COMMAND.LABEL:
                return "label";
            case COMMAND.JUMP:
                return "jump";
            case COMMAND.IF:
                return "if";
            case COMMAND.ELSEIF:
                return "elseif";
            case COMMAND.ELSE:
                return "else";
            case COMMAND.WHILE_1_:
                return "while(1)";
            case COMMAND.WHILE:
                return "while";
            case COMMAND.FOR:
                return "for";
            case COMMAND.BREAK:
                return "break";
            case COMMAND.WAIT:
                return "wait";
            case COMMAND.CALLBACK:
                return "callback";
            case COMMAND.FUNCTION:
                return "function";
            case COMMAND.CALL:
                return "call";
            case COMMAND.RETURN:
                return "return";
        }

        return string.Empty;
    }

    /// <summary>
    /// Commands whose parameters form a comparison, the same set makeParamStr gives the source,
    /// logical operator, source and ROP layout.
    /// </summary>
    public static bool IsCondition(COMMAND cmd)
    {
        return (
        cmd == COMMAND.IF ||
        cmd == COMMAND.ELSEIF ||
        cmd == COMMAND.WHILE ||
        cmd == COMMAND.WAIT);
    }

    /// <summary>
    /// An unknown keyword maps to DUMMY, so this returns false for it.
    /// </summary>
    public static bool canHaveBlock(string cmd)
    {
        return canHaveBlock(getCommand(cmd));
    }

    /// <summary>
    /// Commands that may open a block but need not.
    /// </summary>
    public static bool canHaveBlock(COMMAND cmd)
    {
        if (cmd == COMMAND.IF ||
            cmd == COMMAND.ELSEIF ||
            cmd == COMMAND.ELSE ||
            cmd == COMMAND.WHILE_1_ ||
            cmd == COMMAND.WHILE ||
            cmd == COMMAND.FOR)
        {
            return true;
        }

        return false;
    }

    public static bool mustHaveBlock(string cmd)
    {
        return mustHaveBlock(getCommand(cmd));
    }

    /// <summary>
    /// MAIN, FUNCTION and CALLBACK always own a block; none of them is in canHaveBlock.
    /// </summary>
    public static bool mustHaveBlock(COMMAND cmd)
    {
        if (cmd == COMMAND.MAIN ||
            cmd == COMMAND.FUNCTION ||
            cmd == COMMAND.CALLBACK)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An unknown keyword becomes DUMMY, giving "o " followed by an empty keyword and no
    /// parameters.
    /// </summary>
    public static string makeStmt(string cmd)
    {
        return makeStmt(getCommand(cmd));
    }

    public static string makeStmt(COMMAND cmd)
    {
        // The state token is a literal rather than built with getLineStateString, so new
        // statements always start enabled; for LOAD the result is "o load param_dest:?
        // param_src:?".
        string str = string.Format("{0} {1}", "o", getCommandString(cmd));
        str += makeParamStr(cmd);

        return str;
    }

    public static string makeParamStr(COMMAND cmd)
    {
        // Each case lists the parameter kinds in the order they follow the keyword; commands
        // without parameters, DUMMY included, fall through to an empty string. COMPUTE takes a
        // destination, two sources and an arithmetic operator between them.
        switch (cmd)
        {
            case COMMAND.MAIN:
            case COMMAND.EXIT:
            case COMMAND.BEGIN:
            case COMMAND.END:
            case COMMAND.ELSE:
            case COMMAND.WHILE_1_:
            case COMMAND.BREAK:
            case COMMAND.CALLBACK:
            case COMMAND.RETURN:
                break;
            case COMMAND.COMMENT:
                return makeParams(PARAM.PARAM_TEXT);
            case COMMAND.COMPUTE:
                return makeParams(PARAM.PARAM_DEST, PARAM.PARAM_SRC, PARAM.AOP, PARAM.PARAM_SRC);
            case COMMAND.LOAD:
                return makeParams(PARAM.PARAM_DEST, PARAM.PARAM_SRC);
            case COMMAND.IF:
            case COMMAND.ELSEIF:
            case COMMAND.WHILE:
            case COMMAND.WAIT:
                // For IF this gives "param_src:? lop:== param_src:? rop:then".
                return makeParams(PARAM.PARAM_SRC, PARAM.LOP, PARAM.PARAM_SRC, PARAM.ROP);
            case COMMAND.FOR:
                return makeParams(PARAM.PARAM_VAR, PARAM.PARAM_SRC, PARAM.PARAM_SRC);
            case COMMAND.LABEL:
                return makeParams(PARAM.LADDR_SRC);
            case COMMAND.JUMP:
                return makeParams(PARAM.LADDR_DEST);
            case COMMAND.FUNCTION:
                return makeParams(PARAM.FADDR_SRC);
            case COMMAND.CALL:
                return makeParams(PARAM.FADDR_DEST);
            default:
                break;
        }

        return string.Empty;
    }

    public static string makeParams(params PARAM[] param)
    {
        // Each placeholder is preceded by a space so the result can be appended straight after the
        // keyword; no arguments give an empty string.
        System.Text.StringBuilder strParams = new System.Text.StringBuilder();

        for (int ix = 0; ix < param.Length; ++ix)
        {
            strParams.Append(" ");
            strParams.Append(makeParam(param[ix]));
        }
        return strParams.ToString();
    }

    public static string makeParam(PARAM param)
    {
        // Plain operands and variables start as "?", operators default to "+", "==" or "then", and
        // text and names take localized defaults, so FADDR_SRC gives "faddr_src:" followed by the
        // localized default name.
        switch (param)
        {
            case PARAM.PARAM_TEXT:
                return string.Format("{0}:{1}", "param_text", SingletonBase<Localization>.Instance.Get("Default_comment"));
            case PARAM.PARAM_VAR:
                return string.Format("{0}:{1}", "param_var", "?");
            case PARAM.PARAM_SRC:
                return string.Format("{0}:{1}", "param_src", "?");
            case PARAM.PARAM_DEST:
                return string.Format("{0}:{1}", "param_dest", "?");
            case PARAM.FADDR_SRC:
                return string.Format("{0}:{1}", "faddr_src", SingletonBase<Localization>.Instance.Get("Default_name"));
            case PARAM.FADDR_DEST:
                return string.Format("{0}:{1}", "faddr_dest", SingletonBase<Localization>.Instance.Get("Default_name"));
            case PARAM.LADDR_SRC:
                return string.Format("{0}:{1}", "laddr_src", SingletonBase<Localization>.Instance.Get("Default_name"));
            case PARAM.LADDR_DEST:
                return string.Format("{0}:{1}", "laddr_dest", SingletonBase<Localization>.Instance.Get("Default_name"));
            case PARAM.AOP:
                return string.Format("{0}:{1}", "aop", "+");
            case PARAM.LOP:
                return string.Format("{0}:{1}", "lop", "==");
            case PARAM.ROP:
                return string.Format("{0}:{1}", "rop", "then");
            default:
                break;
        }

        return string.Empty;
    }
}

/*
 * Holds one parsed script line: its enable state, command keyword and parameter tokens, plus an
 * indent level and two line numbers. fromString splits text laid out as state, command, parameters
 * on spaces, and toString joins the same parts back. TSKCommand does every text-to-enum mapping in
 * both directions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Element
{
    int _realLineNumber = -1;
    int _virtualLineNumber = -1;
    int _level = 0;
    public TSKCommand.COMMAND command;
    public TSKCommand.LINESTATE lineState = TSKCommand.LINESTATE.BLANK;
    public List<string> paramList = new List<string>();

    /// <summary>
    /// Level's setter copies the old level here on every assignment, even an unchanged one: setting
    /// 2 after 0 gives 0, and setting 2 again gives 2.
    /// </summary>
    public int PrevLevel { get; private set; }

    public int Level
    {
        get { return _level; }
        set
        {
            PrevLevel = _level;
            _level = value;
        }
    }

    public int realLineNumber
    {
        get
        {
            return _realLineNumber;
        }
        set
        {
            _realLineNumber = value;
        }
    }

    public int virtualLineNumber
    {
        get
        {
            return _virtualLineNumber;
        }
        set
        {
            _virtualLineNumber = value;
        }
    }

    public Element()
    {
    }

    public Element(int lineNum, string str)
    {
        realLineNumber = lineNum;
        fromString(str);
    }

    public Element(string str)
    {
        fromString(str);
    }

    public void fromString(string str)
    {
        // For "o if a b" the tokens are state "o", command "if" and parameters "a" and "b"; on a
        // fresh element a one-token line leaves command at its default, DUMMY.
        string[] tokens = str.Split(' ');

        if (tokens[0] != null)
        {
            lineState = TSKCommand.getLineState(tokens[0]);
        }

        if (tokens.Length > 1)
        {
            command = TSKCommand.getCommand(tokens[1]);
        }

        // A comment keeps the rest of the line as one parameter, spaces included. The 5 skips the
        // state character, a space, "//" and a space, as in "o // text"; "o //" alone gets none.
        if (command == TSKCommand.COMMAND.COMMENT && str.Length > 4)
        {
            paramList.Add(str.Substring(5));
        }
        else if (tokens.Length > 2)
        {
            for (int ix = 2; ix < tokens.Length; ++ix)
            {
                paramList.Add(tokens[ix]);
            }
        }
    }

    public string toString()
    {
        // Writes the same layout fromString reads; with no parameters the result is only state and
        // command, as in "o main".
        string result = TSKCommand.getLineStateString(lineState) + " ";
        result += TSKCommand.getCommandString(command);
        if (paramList.Count > 0)
        {
            for (int ix = 0; ix < paramList.Count; ++ix)
                result += " " + paramList[ix];
        }

        return result;
    }


    public void ReplaceParam(int index, string item)
    {
        // An index past the end of the list is ignored rather than extending the list.
        if (paramList.Count > index)
        {
            paramList[index] = item;
        }
    }


    /// <summary>
    /// Compares command, Level, realLineNumber, lineState and every parameter in order;
    /// virtualLineNumber and PrevLevel take no part.
    /// </summary>
    public override bool Equals(object obj)
    {

        Element e = (Element)obj;

        if (command != e.command ||
            Level != e.Level ||
            realLineNumber != e.realLineNumber ||
            lineState != e.lineState ||
            paramList.Count != e.paramList.Count)
        {
            return false;
        }
        else
        {
            for (int ixParam = 0; ixParam < paramList.Count; ++ixParam)
            {
                if (paramList[ixParam] != e.paramList[ixParam])
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override int GetHashCode()
    {
        return ((int)command * 31 + Level) * 31 + realLineNumber;
    }
}

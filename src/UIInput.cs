/*
 * Single-line or multi-line text field for NGUI that keeps the edited value in _text and shows it
 * through a UILabel. The caret and the selection highlight are two UITexture widgets tinted from a
 * shared white texture, and the text scrolls by shifting a root transform inside a hard-clipped
 * panel. OnSelect(true) starts editing: on iOS and Android it opens a TouchScreenKeyboard,
 * otherwise it turns on IME. On desktop, OnInput inserts typed characters, and OnGUI passes
 * key-down events to ProcessEvent, which queues edit actions that OnUpdate runs. Every edit goes
 * through _Insert and _UpdateLabel using the shared indices mSelectionStart and mSelectionEnd.
 * OnSelect(false) then decides between submit and cancel and raises the callbacks and a
 * SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// The selection is a pair of indices into _text: mSelectionStart is the anchor and mSelectionEnd
/// is the moving end where the caret is drawn. They may be in either order, and equal values mean a
/// plain caret with nothing highlighted.
/// </summary>
[AddComponentMenu("NGUI/UI/Input")]
public class UIInput : UIStateButton
{

    /// <summary>
    /// OnSelect casts these values straight to TouchScreenKeyboardType, so each numeric value has
    /// to match the member of that enum it stands for.
    /// </summary>
    public enum KeyboardType
    {

        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,

    }

    /// <summary>
    /// Receives the current _text and the candidate character. Returning 0 drops the character; any
    /// other return value is inserted in its place.
    /// </summary>
    public delegate char Validator(string currentText, char nextChar);

    /// <summary>
    /// Used by both onSubmit and onCancel; the argument is _text at the moment the event fires.
    /// </summary>
    public delegate void OnSubmit(string inputString);

    /// <summary>
    /// Subtracted from the background scale in ClipWidth and ClipHeight, e.g. a background 200 wide
    /// gives a ClipWidth of 197.
    /// </summary>
    public float labelOffset = 3f;

    /// <summary>
    /// Method name invoked through SendMessage on eventReceiver at every deselect, after either
    /// submit or cancel, with _text as the argument.
    /// </summary>
    public string functionName = string.Empty;


    #region INSPECTOR

    /// <summary>
    /// Currently selected input field, if any.
    /// </summary>
    public static UIInput current;

    /// <summary>
    /// Reposite sets its clip range to the background's size and turns on hard clipping, so text
    /// scrolled past the edges is cut off.
    /// </summary>
    public UIPanel panel;

    /// <summary>
    /// Shifted along x by RepositeCaretAndHighlight to keep the caret in view; deselection and
    /// Reposite reset it to zero.
    /// </summary>
    public Transform root;

    /// <summary>
    /// Maximum number of characters allowed before input no longer works.
    /// </summary>
    public int maxChars;

    /// <summary>
    /// Validation function.
    /// </summary>
    public Validator validator;

    /// <summary>
    /// I'm using these fields to make it possible to setup
    /// different keyboards visually in the inspector
    /// </summary>
    public KeyboardType type;

    /// <summary>
    /// Whether the current label text will be used as the default value.
    /// </summary>
    public bool useLabelTextAtStart;

    /// <summary>
    /// Object to send the OnSubmit event to.
    /// </summary>
    public GameObject eventReceiver;

    /// <summary>
    /// On computer platforms, losing focus while Return is neither down nor held counts as a cancel
    /// rather than a submit.
    /// </summary>
    public bool focusOutIsCancel;

    /// <summary>
    /// Called at the end of each _UpdateLabel with the text actually displayed, which may include
    /// an IME composition.
    /// </summary>
    public Action<string> onChange;

    /// <summary>
    /// Delegate executed when the 'Enter' key gets pressed.
    /// </summary>
    public OnSubmit onSubmit;

    /// <summary>
    /// Receives the edited text before the field reverts to defaultText.
    /// </summary>
    public OnSubmit onCancel;

    #endregion




    #region PROTECTED


    /// <summary>
    /// Committed value being edited. The label can show more than this, such as a pending IME
    /// composition or text rewritten by FixText.
    /// </summary>
    protected string _text = string.Empty;

    /// <summary>
    /// Default text when no input text exists.
    /// </summary>
    protected string _defaultText = string.Empty;

    /// <summary>
    /// Cached value of the pivot so we can revert back when we disable the input.
    /// </summary>
    protected UIWidget.Pivot _pivot = UIWidget.Pivot.Left;

    /// <summary>
    /// Stays true until _Initialize runs. The text accessors, OnSelect, OnInput and _UpdateLabel
    /// check it, so whichever runs first finds the label.
    /// </summary>
    protected bool _doInit = true;

    protected string _lastIME = string.Empty;

    /// <summary>
    /// Label x position captured when editing starts and put back by _RestoreLabel.
    /// </summary>
    protected float _position;

    /// <summary>
    /// Non-null while the mobile keyboard is open; OnUpdate polls it until it reports done.
    /// </summary>
    protected TouchScreenKeyboard _keyboard;

    /// <summary>
    /// Set from the mobile keyboard result in OnUpdate and consumed, then cleared, by the next
    /// OnSelect(false) to force the cancel path.
    /// </summary>
    protected bool _keyboardWasCanceled = false;


    #endregion






    /// <summary>
    /// Input label's text value.
    /// </summary>

    public string labelText
    {
        get { return label.text; }
        set { label.text = value; }
    }

    /// <summary>
    /// Input field's current text.
    /// </summary>
    public string text
    {
        get
        {
            // Initializing first means that with useLabelTextAtStart the first read returns the
            // label's starting text instead of an empty string.
            if (this._doInit) this._Initialize();
            return this._text;
        }
        set
        {

            if (_doInit) _Initialize();


            // A null or empty value falls back to the placeholder, so the label never goes blank
            // unless defaultText itself is empty.
            if (string.IsNullOrEmpty(value))
                value = _defaultText;

            labelText = value;
            _text = value;
            // Selects the whole new value, e.g. "abc" gives a selection of 0..3.
            mSelectionStart = 0;
            mSelectionEnd = labelText.Length;

            if (selected)
            {
                // The composition is spliced into the label only, not into _text. Because the
                // selection covers everything, it replaces the displayed value: "abc" with
                // composition "x" shows "x", and both indices become 1.
                string ime = Input.compositionString;
                if (ime.Length > 0)
                    labelText = _Insert(labelText, ime, ref mSelectionStart, ref mSelectionEnd);

                // The widgets are shown before repositioning because RepositeCaretAndHighlight
                // returns early while either widget is null; ShowCaret and ShowHighlight create
                // them on first use.
                ShowCaret();
                ShowHighlight();
                RepositeCaretAndHighlight(labelText, mSelectionStart, mSelectionEnd);
            }
            else
            {
                RepositeCaretAndHighlight(labelText, mSelectionStart, mSelectionEnd);
                HideCaret();
                HideHighlight();
            }

            // The last typed password character is revealed only while the field has focus.
            label.showLastPasswordChar = selected;

        }
    }

    /// <summary>
    /// Anchor end of the selection; it stays put when Shift extends the selection.
    /// </summary>
    protected int mSelectionStart = 0;

    /// <summary>
    /// Moving end of the selection; arrow, Home and End keys change this index, and the caret is
    /// drawn at it.
    /// </summary>
    protected int mSelectionEnd = 0;




    /// <summary>
    /// Created lazily by ShowHighlight as a sibling of the label and destroyed in OnDisable.
    /// </summary>
    protected UITexture mHighlight;

    /// <summary>
    /// Created lazily by ShowCaret as a sibling of the label and destroyed in OnDisable.
    /// </summary>
    protected UITexture mCaret;

    /// <summary>
    /// 2x2 white texture shared by the caret and the highlight; their colours come from tinting it.
    /// </summary>
    protected Texture2D mBlankTex;


    /// <summary>
    /// Whether the input field is currently selected.
    /// </summary>
    public bool selected
    {
        get
        {
            // The static current field allows only one selected input at a time.
            return (current == this);
        }
        set
        {
            // Keeps UICamera.selectedObject and current in step. Clearing resets each of them only
            // if it still points at this field, so deselecting a field that is not focused leaves
            // the focused one alone.
            if (!value && UICamera.selectedObject == CachedGameObject)
            {
                UICamera.selectedObject = null;
            }
            else if (value)
            {
                UICamera.selectedObject = CachedGameObject;
            }


            if (!value && current == this)
            {
                current = null;
            }
            else if (value)
            {
                current = this;
            }

        }
    }



    /// <summary>
    /// On PC, set value that will be restored when submited
    /// </summary>

    public string emptyText
    {
        // Value substituted when a submit happens with empty label text.
        get;

        set;
    }

    /// <summary>
    /// Default text that acts as a placeholder.
    /// </summary>

    public string defaultText
    {
        get
        {
            return _defaultText;
        }
        set
        {
            // If the label still shows the old placeholder, it switches to the new one. Submit
            // also writes the committed text here, making it the value a later cancel reverts to.
            if (labelText == _defaultText) labelText = value;
            _defaultText = value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Ends editing before the widgets go away. The caret and highlight objects are destroyed,
        // and ShowCaret and ShowHighlight build fresh ones on the next focus.
        if (UICamera.IsHighlighted(CachedGameObject)) OnSelect(false);
        if (mCaret != null)
        {
            UnityEngine.Object.Destroy(mCaret.CachedGameObject);
            mCaret = null;
        }

        if (mHighlight != null)
        {
            UnityEngine.Object.Destroy(mHighlight.CachedGameObject);
            mHighlight = null;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // When key focus with arrow keys is enabled, the left and right arrow entries move focus
        // backward and forward.
        if (useKeyFocus && useArrowKey)
        {
            arrowLeftKey.onProcess = _TabBackward;
            arrowRightKey.onProcess = _TabForward;

        }


        // Reads background, root, panel and label directly, so all four must be assigned before
        // Awake.
        Reposite();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// Edits caught during OnGUI wait here and run in first-in, first-out order in the next
    /// OnUpdate, so text changes happen in the update loop rather than in the GUI event pass.
    /// </summary>
    protected Queue<Action> keyActionList = new Queue<Action>();

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // While the field is not enabled, queued actions stay queued and the mobile keyboard is
        // not polled.
        if (!IsEnabled) return;

        while (keyActionList.Count > 0) keyActionList.Dequeue()();

        if (_keyboard != null)
        {
            if (_keyboard.done)
            {

                Debug.Log("_keyboard.wasCanceled : " + _keyboard.wasCanceled);
                // Going through the text setter maps an empty result to defaultText. The cancel
                // flag is recorded before deselecting so that OnSelect(false) can pick the cancel
                // path.
                text = _keyboard.text;
                _keyboardWasCanceled = _keyboard.wasCanceled;
                _keyboard.active = false;
                _keyboard = null;


                _UpdateLabel();
                selected = false;

            }
        }
    }


    protected override void OnPress(bool pressed)
    {
        base.OnPress(pressed);

        if (!IsEnabled) return;

        if (pressed)
        {
            // Converts the touch position to world space and logs it while the caret is showing;
            // no selection state changes here.
            bool hasCaret = mCaret != null && mCaret.enabled;
            if (hasCaret && selected)
            {
                Vector2 mousePosition = UICamera.lastTouchPosition;
                Vector2 mouseToWorld = (Vector2)UICamera.current.cachedCamera.ScreenToWorldPoint(mousePosition);

                Debug.Log(mousePosition + ":" + mouseToWorld);
            }
        }
    }

    /// <summary>
    /// Starts true on selection. Escape, a closed or cancelled mobile keyboard, or focus-out with
    /// focusOutIsCancel clear it during OnSelect(false), and DoReturn sets it again.
    /// </summary>
    protected bool submited;

    protected void OnSelect(bool isSelected)
    {

        if (_doInit) _Initialize();
        if (!IsEnabled) return;

        if (label != null && enabled && NGUITools.GetActive(gameObject))
        {
            if (isSelected)
            {
                // Saved so _RestoreLabel can undo any label movement once editing ends.
                _position = label.CachedTransform.localPosition.x;

                _lastIME = string.Empty;

                // Assigned directly instead of through the selected setter, so
                // UICamera.selectedObject is not changed here.
                current = this;


                // Editing is treated as a submit unless a cancel condition turns up on deselect.
                submited = true;

                // Editing always starts from defaultText, which after a submit holds the last
                // committed value.
                _text = defaultText;

                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    // On desktop the IME composition window is placed at the label's top edge:
                    // pivotOffset raised by relativeSize.y in label space, then converted to world
                    // and screen coordinates.
                    _keyboard = TouchScreenKeyboard.Open(_text, (TouchScreenKeyboardType)type);
                }
                else
                {
                    Input.imeCompositionMode = IMECompositionMode.On;

                    Transform trans = label.CachedTransform;
                    Vector3 worldPos = label.pivotOffset;
                    worldPos.y += label.relativeSize.y;
                    worldPos = trans.TransformPoint(worldPos);

                    Input.compositionCursorPos = UICamera.currentCamera.WorldToScreenPoint(worldPos);
                }

                // The whole text starts selected, e.g. "hello" gives 0..5, so the first typed
                // character replaces it.
                mSelectionStart = 0;
                mSelectionEnd = _text.Length;
                _UpdateLabel();
            }
            else
            {
                if (_keyboard != null)
                {
                    // The keyboard is still open at this point, meaning focus left before it
                    // finished; on mobile that counts as a cancel.
                    _keyboard.active = false;


                    if (PlatformPluginsManager.IsMobile)
                    {
                        Debug.LogWarning("KEYBOARD CANCEL");

                        submited = false;
                    }
                }



                if (_keyboardWasCanceled)
                {
                    _keyboardWasCanceled = false;
                    submited = false;
                }


                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    submited = false;
                }

                // The Return checks keep a focus loss caused by pressing Enter from being treated
                // as a cancel.
                if (PlatformPluginsManager.IsComputer && focusOutIsCancel && !(GUIMainBase.IsDownReturnKey) && !(GUIMainBase.IsPressReturnKey))
                {
                    submited = false;

                }



                // IME is switched off and the label's pivot and x position are restored before the
                // result is decided.
                label.showLastPasswordChar = false;
                Input.imeCompositionMode = IMECompositionMode.Off;
                _RestoreLabel();

                // This assignment persists, so the SendMessage below targets this object's
                // components from now on.
                if (eventReceiver == null)
                    eventReceiver = gameObject;



                if (submited)
                {
                    submited = false;

                    // The value committed is the displayed label text, falling back to emptyText
                    // when it is empty.
                    if (string.IsNullOrEmpty(labelText))
                        labelText = emptyText;

                    _text = labelText;

                    // Makes the committed value the new fallback for the next cancel and the
                    // starting text for the next edit.
                    defaultText = _text;

                    Debug.Log("Input Submit");

                    // 텍스트를 날리는 조건
                    if (onSubmit != null) onSubmit(_text);

                }
                else
                {
                    Debug.Log("Input Cancel");
                    // onCancel sees the edited text; only afterwards do the label and _text
                    // revert, with the caret placed at the end.
                    if (onCancel != null) onCancel(_text);
                    labelText = defaultText;
                    _text = defaultText;
                    mSelectionEnd = _text.Length;
                    mSelectionStart = _text.Length;
                    _UpdateLabel();
                }


                // Sent after both submit and cancel, so receivers must compare the value
                // themselves to tell the two apart.
                if (eventReceiver != null)
                    eventReceiver.SendMessage(functionName, _text, SendMessageOptions.DontRequireReceiver);


                // Collapses the selection, scrolls back to the start and hides the caret and
                // highlight before releasing current.
                mSelectionStart = 0;
                mSelectionEnd = 0;
                root.localPosition = Vector3.zero;


                RepositeCaretAndHighlight(labelText, mSelectionStart, mSelectionEnd);
                HideCaret();
                HideHighlight();
                current = null;
            }
        }
    }



    protected virtual void OnInput(string input)
    {
        if (_doInit) _Initialize();

        if (selected && enabled && NGUITools.GetActive(gameObject))
        {
            // On iOS and Android, text arrives through the TouchScreenKeyboard polled in OnUpdate,
            // so character input is ignored there.
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return;
            }
            
            if(Application.platform == RuntimePlatform.Android)
            {
                return;
            }

            // Re-asserts camera selection on this field while typing.
            if (UICamera.selectedObject != CachedGameObject)
            {
                UICamera.selectedObject = CachedGameObject;
            }

            for (int i = 0, imax = input.Length; i < imax; ++i)
            {
                char ch = input[i];

                // Backspace also arrives as character 8 here, but ProcessEvent already handles it,
                // so it is skipped.
                if (ch == 8)
                    continue;
                if (ch == '\r' || ch == '\n')
                {
                    // Only Ctrl+Enter in a multi-line label inserts a line break. A plain Enter
                    // returns at once: the rest of the string is dropped, no label update runs,
                    // and DoReturn handles the submit.
                    if (label.multiLine && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
                    {
                        // Ctrl+Enter -- add a new line
                        if (validator != null)
                            ch = validator(_text, ch);
                        if (ch == 0)
                            continue;

                        // A validator can replace the break with another character; only a line
                        // break is inserted here.
                        if (ch == '\n' || ch == '\r')
                        {
                            _text = _Insert(_text, ch.ToString(), ref mSelectionStart, ref mSelectionEnd);
                        }

                        SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
                        continue;
                    }
                    else return; // Enter or Return -- submit
                }
                else if (ch >= ' ')
                {
                    if (validator != null)
                        ch = validator(_text, ch);
                    if (ch == 0)
                        continue;

                    // Typed characters replace the selection. For example, "abc" with selection
                    // 1..3 plus "x" becomes "ax" with the caret at 2.
                    _text = _Insert(_text, ch.ToString(), ref mSelectionStart, ref mSelectionEnd);
                    SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
                }

            }

            _UpdateLabel();

        }
    }



    protected void _Initialize()
    {
        // Runs once. If no UILabel is found among the children, the component disables itself.
        // Otherwise it takes the starting text if configured and caches the pivot for
        // _RestoreLabel.
        if (_doInit)
        {
            _doInit = false;
            if (label == null) label = GetComponentInChildren<UILabel>();

            if (label != null)
            {
                if (useLabelTextAtStart)
                {
                    _defaultText = labelText;
                    _text = labelText;
                }

                _pivot = label.pivot;

            }
            else this.enabled = false;
        }
    }

    protected string _FitText(string processed)
    {
        // Dividing by the label scale gives the width in unscaled units, e.g. a lineWidth of 200
        // at scale 20 gives 10. Multi-line text is wrapped; single-line text keeps only the tail
        // that fits, and when everything already fits the label is restored to its saved pivot and
        // position.
        if (!label.shrinkToFit)
        {
            Vector3 scale = label.CachedTransform.localScale;

            if (label.multiLine)
            {
                label.font.WrapText(processed, out processed, label.lineWidth / scale.x,
                    label.lineHeight / scale.y, 0,
                        UIFont.SymbolStyle.None);
            }
            else
            {
                string fit = label.font.GetEndOfLineThatFits(processed,
                    label.lineWidth / scale.x, false, UIFont.SymbolStyle.None);

                Debug.Log(fit.Length);

                if (fit != processed)
                {
                    processed = fit;
                }
                else
                {
                    _RestoreLabel();
                }
            }

        }
        return processed;
    }

    /// <summary>
    /// Central refresh called after every edit. It trims to maxChars, builds the displayed string,
    /// places or hides the caret and highlight, writes the label and raises onChange.
    /// </summary>
    protected virtual void _UpdateLabel()
    {
        Debug.LogWarning("updateLabel");

        Debug.LogWarning("maxCahr : " + maxChars + " textLength : " + _text.Length);
        Debug.LogWarning("mSelectionStart : " + mSelectionStart + " mselectionEnd : " + mSelectionEnd + " maxChars : " + maxChars);
        if (_doInit) _Initialize();



        // Only insert up to the set limit
        if(maxChars > 0)
        {
            
            // Trimming also clamps the selection, e.g. maxChars 5 with "abcdefg" and the caret at
            // 7 gives "abcde" with the caret at 5.
            if (_text.Length > maxChars)
            {
                Debug.LogWarning("maxCahr : " + maxChars + " textLength : " + _text.Length);
                Debug.LogWarning("substring before text length = " + _text.Length);
                _text = _text.Substring(0, maxChars);
                Debug.LogWarning("substring after text length = " + _text.Length);



                Debug.LogWarning("mSelectionStart : " + mSelectionStart + "mselectionEnd : " + mSelectionEnd + " maxChars : " + maxChars);

                if (mSelectionStart > maxChars) mSelectionStart = maxChars;
                if (mSelectionEnd > maxChars) mSelectionEnd = maxChars;
            }
        }



        if (label.font != null)
        {
            string fullText;

            var ime = Input.compositionString;

            // Copies are used so the composition and FixText can shift the displayed indices
            // without changing the stored selection.
            int tempSelectionStart = mSelectionStart;
            int tempSelectionEnd = mSelectionEnd;


            //  ime 값을 불러서 뿌려줌
            Debug.LogWarning("compositionString : " + ime);

            if (selected)
            {
                fullText = _text;


                if (ime.Length > 0)
                {
                    fullText = _Insert(fullText, ime, ref tempSelectionStart, ref tempSelectionEnd);
                    Debug.LogWarning("insert method");
                }

                FixText(ref fullText, ref tempSelectionStart, ref tempSelectionEnd);
                Debug.LogWarning("FixText method");
                ShowCaret();
                ShowHighlight();
                RepositeCaretAndHighlight(fullText, tempSelectionStart, tempSelectionEnd);
            }
            else
            {
                fullText = _text;
                RepositeCaretAndHighlight(fullText, tempSelectionStart, tempSelectionEnd);
                HideCaret();
                HideHighlight();
            }

            labelText = fullText;
            label.showLastPasswordChar = selected;

            if (onChange != null)
                onChange(labelText);
        }
    }


    /// <summary>
    /// Hook for subclasses to rewrite the displayed text and its indices before the caret is
    /// placed; changes never reach _text.
    /// </summary>
    protected virtual void FixText(ref string text, ref int start, ref int end)
    {

    }

    /// <summary>
    /// Puts back the pivot cached by _Initialize and the x position saved by OnSelect.
    /// </summary>
    protected void _RestoreLabel()
    {
        if (label != null)
        {
            label.pivot = _pivot;
            Vector3 position = label.CachedTransform.localPosition;
            position.x = _position;
            label.CachedTransform.localPosition = position;
        }
    }

    [ContextMenu("Reposition")]
    public void Reposite()
    {
        // The background is moved to the origin first, so the clip rectangle is always centred at
        // 0,0 and sized by the background's scale.
        background.CachedTransform.localPosition = Vector3.zero;
        root.localPosition = Vector3.zero;

        Vector2 pos = background.CachedTransform.localPosition;
        Vector2 scale = background.CachedTransform.localScale;
        panel.clipRange = new Vector4(pos.x, pos.y, scale.x, scale.y);

        panel.clipping = UIDrawCall.Clipping.HardClip;

        // Anchors the label at the clip's left edge, centre or right edge to match its pivot, at z
        // -1. For example, ClipWidth 197 with a left pivot gives x -98.5.
        switch (label.pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                label.CachedTransform.localPosition = new Vector3(ClipWidth * -0.5f, 0, -1);
                break;

            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Bottom:
                label.CachedTransform.localPosition = new Vector3(0f, 0, -1);
                break;

            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                label.CachedTransform.localPosition = new Vector3(ClipWidth * 0.5f, 0, -1);
                break;
        }
    }

    public float ClipWidth
    {

        get
        {
            // The background's scale is used as its size, reduced by labelOffset.
            return background.CachedTransform.localScale.x - labelOffset;
        }
    }

    public float ClipHeight
    {

        get
        {
            return background.CachedTransform.localScale.y - labelOffset;
        }
    }

    //------------------------------------------------------------------------------------

    protected void ShowCaret()
    {
        // Does nothing outside play mode, so no widgets are created in the editor.
        if (!Application.isPlaying) return;

        _InitializeBlankTexture();

        if (mCaret == null)
        {
            // Added under the label's parent so the caret shares the label's coordinate space and
            // moves with root.
            mCaret = NGUITools.AddWidget<UITexture>(label.CachedTransform.parent.gameObject);
            mCaret.name = "Input Caret";
            mCaret.mainTexture = mBlankTex;
            mCaret.pivot = label.pivot;
        }
        else
        {
            mCaret.pivot = label.pivot;
            mCaret.mainTexture = mBlankTex;
            mCaret.MarkAsChanged();
            mCaret.enabled = true;
        }


        // Mostly opaque, taking the label colour with alpha 0.9; the highlight uses 0.4.
        mCaret.color = new Color(label.color.r, label.color.g, label.color.b, 0.9f);
    }

    protected void ShowHighlight()
    {
        if (!Application.isPlaying) return;

        _InitializeBlankTexture();

        if (mHighlight == null)
        {
            mHighlight = NGUITools.AddWidget<UITexture>(label.CachedTransform.parent.gameObject);
            mHighlight.name = "Input Highlight";
            mHighlight.mainTexture = mBlankTex;
            mHighlight.pivot = label.pivot;
        }
        else
        {
            mHighlight.pivot = label.pivot;
            mHighlight.mainTexture = mBlankTex;
            mHighlight.MarkAsChanged();
            mHighlight.enabled = true;
        }

        mHighlight.color = new Color(label.color.r, label.color.g, label.color.b, 0.4f);
    }

    protected void HideCaret()
    {
        if (mCaret == null) return;
        // Disabled rather than destroyed, so ShowCaret can re-enable it.
        mCaret.enabled = false;
    }

    protected void HideHighlight()
    {
        if (mHighlight == null) return;
        mHighlight.enabled = false;
    }

    protected void RepositeCaretAndHighlight(string text, int selectionStart, int selectionEnd)
    {
        // Measures the text left of, right of and inside the selection with the label font, scaled
        // by the label's y scale.
        if (mCaret == null || mHighlight == null) return;
        Transform textTransform = label.CachedTransform;
        Transform caretTransform = mCaret.CachedTransform;
        Transform highlightTransform = mHighlight.CachedTransform;

        string left = GetLeft(text, selectionStart, selectionEnd);
        float leftPadding = label.font.CalculatePrintedSize(left, label.symbolStyle).x * textTransform.localScale.y;

        string right = GetRight(text, selectionStart, selectionEnd);
        float rightPadding = label.font.CalculatePrintedSize(right, label.symbolStyle).x * textTransform.localScale.y;

        string higlight = GetHighlight(text, selectionStart, selectionEnd);
        Vector2 size = label.font.CalculatePrintedSize(higlight, label.symbolStyle) * textTransform.localScale.y;

        highlightTransform.localScale = new Vector3(size.x, size.y, 1f);
        // The caret is 2 units wide and as tall as the label's y scale.
        caretTransform.localScale = new Vector3(2f, textTransform.localScale.y, 1f);


        switch (label.pivot)
        {
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Bottom:

                // With a centred label, the highlight centre is offset by half the difference
                // between the left and right widths.
                highlightTransform.localPosition = new Vector3(textTransform.localPosition.x + (leftPadding - rightPadding) * 0.5f,
                    highlightTransform.localPosition.y,
                    textTransform.localPosition.z - 1);

                if (selectionEnd > selectionStart)
                {
                    // Caret goes at the selection's moving end: the right edge when it lies after
                    // the anchor, otherwise the left edge.
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x + highlightTransform.localScale.x * 0.5f,
                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }
                else
                {
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x - highlightTransform.localScale.x * 0.5f,
                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }
                break;

            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:

                // For example, with a label at x -98.5 and a font 10 units per character,
                // selecting "el" in "hello" (1..3) puts the highlight at -88.5 with width 20 and
                // the caret at -68.5.
                highlightTransform.localPosition = new Vector3(textTransform.localPosition.x + leftPadding,
                    highlightTransform.localPosition.y,
                    textTransform.localPosition.z - 1);

                if (selectionEnd > selectionStart)
                {
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x + highlightTransform.localScale.x,
                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }
                else
                {
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x,
                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }
                break;

            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:

                // With a right pivot, the highlight's right edge sits rightPadding before the
                // label's right-anchored position.
                highlightTransform.localPosition = new Vector3(textTransform.localPosition.x - rightPadding,
                    highlightTransform.localPosition.y,
                    textTransform.localPosition.z - 1);

                if (selectionEnd > selectionStart)
                {
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x,

                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }
                else
                {
                    caretTransform.localPosition = new Vector3(highlightTransform.localPosition.x - highlightTransform.localScale.x,
                        highlightTransform.localPosition.y,
                        textTransform.localPosition.z - 1);
                }

                break;
        }



        // Text narrower than the clip never scrolls. Otherwise root moves just enough to bring the
        // caret back within plus or minus half of ClipWidth: with ClipWidth 197, a caret at 120
        // and root at 0, root moves to -21.5.
        if ((leftPadding + rightPadding + size.x) < ClipWidth)
        {
            root.localPosition = Vector3.zero;
        }
        else
        {
            float caretHorizontalAbsolutePosition = caretTransform.localPosition.x + root.localPosition.x;
            float maxPosition = ClipWidth * 0.5f;

            if (caretHorizontalAbsolutePosition > maxPosition)
            {
                float offset = maxPosition - caretHorizontalAbsolutePosition;
                root.localPosition = new Vector3(root.localPosition.x + offset, 0f, 0f);
            }
            else if (caretHorizontalAbsolutePosition < -maxPosition)
            {
                float offset = -maxPosition - caretHorizontalAbsolutePosition;
                root.localPosition = new Vector3(root.localPosition.x + offset, 0f, 0f);
            }
        }
    }


    private void _InitializeBlankTexture()
    {
        if (mBlankTex == null)
        {
            // Built once without mipmaps; Apply uploads the white pixels.
            mBlankTex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 2; x++)
                    mBlankTex.SetPixel(x, y, Color.white);

            mBlankTex.Apply();
        }
    }

    /// <summary>
    /// Accessor function that returns the string to the left of the selected characters.
    /// </summary>

    protected static string GetLeft(string text, int selectionStart, int selectionEnd)
    {
        // Taking the minimum makes either selection order work. Both indices must lie within
        // 0..text.Length, or Substring throws.
        int smin = Mathf.Min(selectionStart, selectionEnd);
        return text.Substring(0, smin);
    }

    /// <summary>
    /// Accessor function that returns the string to the right of the selected characters.
    /// </summary>

    protected static string GetRight(string text, int selectionStart, int selectionEnd)
    {
        int smax = Mathf.Max(selectionStart, selectionEnd);
        return text.Substring(smax);
    }

    protected static string GetHighlight(string text, int selectionStart, int selectionEnd)
    {
        // Orders the indices first, so "hello" with 3 and 1 gives "el".
        if (selectionStart > selectionEnd)
        {
            return text.Substring(selectionEnd, selectionStart - selectionEnd);
        }
        else
        {
            return text.Substring(selectionStart, selectionEnd - selectionStart);
        }
    }

    /// <summary>
    /// Replaces the selection in _text with the given string and refreshes. An empty string deletes
    /// the selection.
    /// </summary>
    protected void Insert(string inserted)
    {
        Debug.LogWarning(mSelectionEnd);

        _text = _Insert(_text, inserted, ref mSelectionStart, ref mSelectionEnd);

        Debug.LogWarning(mSelectionEnd);

        _UpdateLabel();
    }

    /// <summary>
    /// Joins the text left of the lower index, the inserted string and the text right of the higher
    /// index, then collapses both indices after the insertion. For example, "hello" with 4..1 and
    /// "XY" gives "hXYo" at 3..3, and "abc" at 1..1 with "Z" gives "aZbc" at 2..2.
    /// </summary>
    protected static string _Insert(string text, string inserted, ref int selectionStart, ref int selectionEnd)
    {
        string left = GetLeft(text, selectionStart, selectionEnd);
        string right = GetRight(text, selectionStart, selectionEnd);

        if (selectionStart == selectionEnd)
        {
            selectionStart += inserted.Length;
        }
        else
        {
            int smin = Mathf.Min(selectionStart, selectionEnd);
            selectionStart = smin + inserted.Length;
        }

        selectionEnd = selectionStart;

        StringBuilder sb = new StringBuilder();
        sb.Append(left);
        sb.Append(inserted);
        sb.Append(right);

        return sb.ToString();
    }


    protected void OnGUI()
    {
        // rawType is read, so a key-down is still seen after another GUI element has marked the
        // event used.
        if (selected && Event.current.rawType == EventType.KeyDown)
        {
            ProcessEvent(Event.current);
        }
    }

    protected bool ProcessEvent(Event ev)
    {
        if (label == null)
        {
            return false;
        }

        RuntimePlatform rp = Application.platform;

        bool isMac = rp == RuntimePlatform.OSXEditor
                     || rp == RuntimePlatform.OSXPlayer || rp == RuntimePlatform.OSXWebPlayer;

        // Command acts as the shortcut modifier on macOS and Control elsewhere; holding Alt turns
        // the shortcut off.
        bool ctrl = isMac
            ? (ev.modifiers & EventModifiers.Command) != 0
            : (ev.modifiers & EventModifiers.Control) != 0;

        if ((ev.modifiers & EventModifiers.Alt) != 0) ctrl = false;

        bool shift = (ev.modifiers & EventModifiers.Shift) != 0;


        // Returns true when the key is one this field handles. Each action is queued for OnUpdate,
        // and shift is captured when the key is pressed.
        switch (ev.keyCode)
        {
            case KeyCode.Backspace:
                {
                    ev.Use();
                    keyActionList.Enqueue(DoBackspace);

                    return true;
                }
            case KeyCode.Delete:
                {
                    ev.Use();
                    keyActionList.Enqueue(DoDelete);
                    return true;
                }
            case KeyCode.LeftArrow:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveLeft(shift));
                    return true;
                }
            case KeyCode.RightArrow:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveRight(shift));
                    return true;
                }
            case KeyCode.UpArrow:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveUp(shift));
                    return true;
                }
            case KeyCode.DownArrow:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveDown(shift));
                    return true;
                }
            case KeyCode.Home:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveHome(shift));
                    return true;
                }
            case KeyCode.End:
                {
                    ev.Use();
                    keyActionList.Enqueue(() => DoMoveEnd(shift));
                    return true;
                }
            // Without the modifier the event is left unused, so the letter still reaches OnInput
            // as text.
            case KeyCode.A:
                {
                    if (ctrl)
                    {
                        ev.Use();
                        keyActionList.Enqueue(DoSelectAll);
                    }

                    return true;
                }

            case KeyCode.C:
                {
                    if (ctrl)
                    {
                        ev.Use();
                        keyActionList.Enqueue(DoCopy);
                    }
                    return true;
                }

            case KeyCode.V:
                {
                    if (ctrl)
                    {
                        ev.Use();
                        keyActionList.Enqueue(DoPaste);
                    }
                    return true;
                }
            case KeyCode.X:
                {
                    if (ctrl)
                    {
                        ev.Use();
                        keyActionList.Enqueue(DoCut);
                    }
                    return true;
                }
            case KeyCode.KeypadEnter:
            case KeyCode.Return:
                {
                    ev.Use();
                    keyActionList.Enqueue(DoReturn);
                    return true;
                }
            // Commits like Return, then moves focus backward with Shift or forward otherwise.
            case KeyCode.Tab:
                {
                    ev.Use();
                    keyActionList.Enqueue(() =>
                    {
                        Debug.Log("TAB");

                        DoReturn();

                        if (shift) _TabBackward();
                        else _TabKeyProcess();
                    });


                    return true;
                }


            default:
                return false;
        }
    }


    protected virtual void DoBackspace()
    {

        if (!string.IsNullOrEmpty(_text))
        {
            // With no selection, the end moves back one character so that Insert("") deletes it:
            // "abc" at 2..2 becomes "ac" at 1..1. At index 0 nothing happens.
            if (mSelectionStart == mSelectionEnd)
            {
                if (mSelectionStart < 1)
                {
                    return;
                }
                mSelectionEnd--;
            }

            Insert(string.Empty);
        }
    }



    protected virtual void DoDelete()
    {
        Debug.Log("DoDelete");

        if (!string.IsNullOrEmpty(_text))
        {
            // With no selection, the end moves forward one character: "abc" at 1..1 becomes "ac"
            // at 1..1. At the end of the text nothing happens.
            if (mSelectionStart == mSelectionEnd)
            {
                if (mSelectionStart >= _text.Length)
                {
                    return;
                }

                mSelectionEnd++;
            }

            Insert(string.Empty);
        }
    }

    protected virtual void DoMoveLeft(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {

            // Moves only the moving end, clamped at 0. Without Shift the anchor follows, so an
            // existing selection collapses one character left of its moving end.
            mSelectionEnd = Mathf.Max(mSelectionEnd - 1, 0);

            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }
    protected virtual void DoMoveRight(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            // Clamped at the text length; Shift keeps the anchor so the selection grows.
            mSelectionEnd = Mathf.Min(mSelectionEnd + 1, _text.Length);

            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }

    protected virtual void DoMoveHome(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            mSelectionEnd = 0;
            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }


    protected virtual void DoMoveEnd(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            mSelectionEnd = _text.Length;
            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }

    protected virtual void DoMoveUp(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            // Acts like Home, jumping to the start of the text.
            mSelectionEnd = 0;
            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }

    protected virtual void DoMoveDown(bool shift)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            // Acts like End, jumping to the end of the text.
            mSelectionEnd = _text.Length;
            if (!shift) mSelectionStart = mSelectionEnd;
            _UpdateLabel();
        }
    }


    protected virtual void DoSelectAll()
    {
        Debug.Log("DoSelectAll");
        mSelectionStart = 0;
        // Measured on the label text, which matches _text unless a composition or FixText change
        // is on screen.
        mSelectionEnd = labelText.Length;
        _UpdateLabel();
    }

    protected virtual void DoCopy()
    {
        Debug.Log("DoCopy");

        // Passes the selected part of the displayed label to ClipboardHelper.SetText.
        ClipboardHelper.SetText(GetHighlight(labelText, mSelectionStart, mSelectionEnd));
    }

    protected virtual void DoPaste()
    {
        Debug.Log("DoPaste");
        // The clipboard text replaces the selection; _UpdateLabel then trims the result to
        // maxChars.
        Insert(ClipboardHelper.GetText());
    }

    protected virtual void DoCut()
    {
        Debug.Log("DoCut");

        // Copies the selection, then deletes it.
        ClipboardHelper.SetText(GetHighlight(labelText, mSelectionStart, mSelectionEnd));
        Insert(string.Empty);
    }

    protected virtual void DoReturn()
    {
        // submited is set before deselecting so that OnSelect(false) takes the submit branch.
        // Deselecting clears current, so the refresh below hides the caret and highlight.
        submited = true;
        selected = false;

        _UpdateLabel();
    }
}

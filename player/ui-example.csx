// The input field and the resizing component, in a scene of their own: types a word into the field,
// submits it, then makes the window wider. Run from the project's folder (see the README):
// csharp -r:player/bin/Debug/net48/UnityEngine.dll -r:player/bin/Debug/net48/Assembly-CSharp.dll player/ui-example.csx
using UnityEngine;

UIRoot uiRoot = new GameObject("UI Root").AddComponent<UIRoot>();
var camera = new GameObject("Camera");
Camera cameraComponent = camera.AddComponent<Camera>();
UICamera uiCamera = camera.AddComponent<UICamera>();

var field = new GameObject("Input");
field.SetActive(false);
UIInput input = field.AddComponent<UIInput>();
input.background = NGUITools.AddWidget<UIWidget>(field);
input.background.transform.localScale = new Vector3(200f, 30f, 1f);
input.root = new GameObject("Root").transform;
input.root.parent = field.transform;
input.label = NGUITools.AddWidget<UILabel>(input.root.gameObject);
input.label.font = new UIFont();
input.label.pivot = UIWidget.Pivot.Left;
input.label.lineWidth = 200;
input.label.transform.localScale = new Vector3(20f, 20f, 1f);
input.panel = field.AddComponent<UIPanel>();
field.AddComponent<ResizableObject>().stretchWidth = true;
field.SetActive(true);
UICamera.selectedObject = field;
input.onSubmit = text => Console.WriteLine("submitted: " + text);

EngineHost.TypeText("Robot");
EngineHost.Frame();
EngineHost.PressKey(KeyCode.Backspace);
EngineHost.Frame();
EngineHost.PressKey(KeyCode.Return);
EngineHost.Frame();

Console.WriteLine("background width at " + Screen.width + "x" + Screen.height + ": " + input.background.transform.localScale.x);
Screen.SetResolution(1366, 768, false);
EngineHost.Frame();
Console.WriteLine("background width at " + Screen.width + "x" + Screen.height + ": " + input.background.transform.localScale.x);

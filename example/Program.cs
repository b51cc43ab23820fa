// Console host: plays the engine's and the user's part. It opens the measuring view on a scene
// folder, then reads one action a line, runs frames for 0.2 s after each and prints what the
// canvas shows, numbering its buttons and hover targets for click, enter and exit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using DordaTra.LCC.UI.Controller;
using DordaTra.LCC.UI.View;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal static class Program
{
    /// <summary>
    /// These lists are refilled by each Show in print order. The number a user types is the 1-based
    /// position in the latest printout, and Index turns it back into a 0-based index.
    /// </summary>
    private static readonly List<Button> _buttons = new List<Button>();
    private static readonly List<GameObject> _hoverTargets = new List<GameObject>();
    private static MeasurerMgr _measurerMgr;
    /// <summary>
    /// Holds the measurement most recently started by the measure action. Pick, finish and quit act
    /// on it.
    /// </summary>
    private static MeasurerItem _measurerItem;
    private static MarkView _markView;

    private static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <scene folder>");
            return 1;
        }

        // The folder is set before any view opens, because MarkController reads mark.json from it
        // on first use.
        LCCCtrlMgr.Instance.BaseDir = args[0];
        _measurerMgr = MeasurerMgr.OpenView();
        Show();

        string line;
        // ReadLine returns null at the end of input, which ends the loop with exit code 0.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries tolerates repeated spaces. A blank line is skipped without
            // running any frames.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                if (!Act(words))
                {
                    Console.WriteLine($"unknown action: {line}");
                    continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"bad action: {line} ({e.Message})");
                continue;
            }

            Show();
        }

        return 0;
    }

    /// <summary>
    /// Returns false only for an unknown first word. Missing or malformed arguments throw instead.
    /// </summary>
    private static bool Act(string[] words)
    {
        Transform camera = AppMgr.Instance.MainCamera.transform;
        switch (words[0])
        {
            case "open":
                // MarkView is created on the first open and then reused. Open and close only act
                // when the mark type is None or View, so repeating either does nothing.
                if (_markView == null)
                    _markView = MarkView.OpenView();
                if (_markView.markType == MarkType.None)
                    _markView.ShowViewModel(true);
                return true;
            case "close":
                if (_markView != null && _markView.markType == MarkType.View)
                    _markView.ShowViewModel(false);
                return true;
            case "click":
                // Invokes onClick directly, with no pointer event.
                _buttons[Index(words[1], _buttons.Count)].onClick.Invoke();
                return true;
            case "enter":
                EngineHost.PointerEnter(_hoverTargets[Index(words[1], _hoverTargets.Count)]);
                return true;
            case "exit":
                EngineHost.PointerExit(_hoverTargets[Index(words[1], _hoverTargets.Count)]);
                return true;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return true;
            case "camera":
                camera.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                // This sets the transform directly rather than through SetCameraTransform.
                // AppMgr's LateUpdate therefore sees it as an operation and raises
                // OnCameraOperateHandler.
                camera.rotation = Quaternion.Euler(Number(words[4]), Number(words[5]), 0);
                return true;
            case "perspective":
                // Any word other than pivot or self throws and is reported as a bad action.
                AppMgr.Instance.PerspectiveType = words[1] == "pivot" ? PerspectiveType.PivotMode
                    : words[1] == "self" ? PerspectiveType.SelfMode : throw new ArgumentException("self or pivot");
                return true;
            case "measure":
                // Parsing ignores case, so "measure AREA" gives MeasureType.Area. The new item
                // replaces the previous one.
                _measurerItem = _measurerMgr.StartMeasure(Enum.Parse<MeasureType>(words[1], true));
                return true;
            case "pick":
                var point = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                // Moves the mouse onto the point's screen position before drawing, so the two
                // agree.
                Input.mousePosition = AppMgr.Instance.MainCamera.WorldToScreenPoint(point);
                CurrentMeasurerItem().DrawPoint(point);
                return true;
            case "finish":
                CurrentMeasurerItem().FinishDraw();
                return true;
            case "quit":
                CurrentMeasurerItem().QuitDraw();
                return true;
            case "unit":
                ToolBarController.Instance.MeasurementUnitCategory = Enum.Parse<MeasurementUnitCategory>(words[1], true);
                return true;
            case "frames":
                // "frames 3" runs three frames and "frames 0" runs none. Show then adds its own
                // 0.2 s.
                for (int i = int.Parse(words[1], CultureInfo.InvariantCulture); i > 0; i--)
                    EngineHost.Frame();
                return true;
            default:
                return false;
        }
    }

    private static MeasurerItem CurrentMeasurerItem()
    {
        if (_measurerItem == null)
            throw new ArgumentException("no measurement: start one with measure distance|area");
        return _measurerItem;
    }

    /// <summary>
    /// To a tenth, without a minus sign on zero.
    /// </summary>
    private static float Round(float value) => MathF.Round(value, 1) + 0f;

    /// <summary>
    /// The invariant culture makes "1.5" parse the same under any locale.
    /// </summary>
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static int Index(string word, int count)
    {
        // With five buttons, "click 3" gives index 2, while "0" or "6" throws.
        int number = int.Parse(word, CultureInfo.InvariantCulture);
        if (number < 1 || number > count)
            throw new ArgumentException($"no number {number} on the screen");
        return number - 1;
    }

    private static void Show()
    {
        // Runs frames before clearing and printing, so the printout shows the state after the
        // action has settled.
        EngineHost.Run(0.2f);
        _buttons.Clear();
        _hoverTargets.Clear();
        Transform camera = AppMgr.Instance.MainCamera.transform;
        Console.WriteLine($"--- camera {camera.position} forward {camera.forward}");
        Transform canvas = UIMgr.Instance.transform;
        for (int i = 0; i < canvas.childCount; i++)
            Print(canvas.GetChild(i), 0);
    }

    private static void Print(Transform transform, int depth)
    {
        GameObject go = transform.gameObject;
        // An inactive or zero-scaled object is skipped together with its whole subtree.
        if (!go.activeSelf || transform.localScale == Vector3.zero)
            return;

        var text = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        // Positions are rounded to a tenth, and the 0.# format prints 12.0 as "12".
        text.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", Round(transform.position.x), Round(transform.position.y)));
        if (transform.localScale != Vector3.one)
            text.Append(string.Format(CultureInfo.InvariantCulture, " scale {0:0.##}", transform.localScale.x));
        if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI tmp && tmp.text != null)
            text.Append($" \"{tmp.text}\"");
        // An image is listed only when it has a texture, with its size taken from sizeDelta.
        if (go.GetComponent<RawImage>() is RawImage image && image.texture != null)
            text.Append(string.Format(CultureInfo.InvariantCulture, " image {0:0.#}x{1:0.#}", image.rectTransform.sizeDelta.x, image.rectTransform.sizeDelta.y));
        if (go.GetComponent<Button>() is Button button)
        {
            _buttons.Add(button);
            text.Append($" [button {_buttons.Count}]");
        }

        // Any IPointerEnterHandler, such as Hover or HoverBounds, gets its own numbering. An
        // object can carry both a button number and a hover number.
        if (go.GetComponent<IPointerEnterHandler>() != null)
        {
            _hoverTargets.Add(go);
            text.Append($" [hover {_hoverTargets.Count}]");
        }

        Console.WriteLine(text);
        // Children are printed after their parent, indented two spaces per level.
        for (int i = 0; i < transform.childCount; i++)
            Print(transform.GetChild(i), depth + 1);
    }
}

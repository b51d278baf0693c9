// The start: runs the player loop in simulated time, delivers typed input as Unity's EventSystem
// would, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game from typed commands with no real player. Boot builds the scene and runs its
/// first frames. Do turns each command into the click, typing, pointer press or key press Unity's
/// EventSystem would deliver, then advances simulated time. Screen renders the counters, piles,
/// open screens and new toasts as text. Clicks, typing and card presses must first pass the
/// Reachable check, so input the real screen would block fails with a message instead of acting.
/// Boot and Screen share the toastsShown counter, so each toast prints once.
/// </summary>
public static class Driver
{
    /// <summary>
    /// How many of TJSDK.StandIn.Toasts have been printed already; Screen prints from here on and
    /// advances it, and Boot sets it back to zero.
    /// </summary>
    static int toastsShown;

    // Loads the scene as Unity does: load-time initialisers, the scene's objects, then the frames
    // that deal the first game.
    public static void Boot()
    {
        // The counter is reset before the three seconds of frames, so toasts raised while the
        // first game is dealt still appear on the first Screen.
        EngineLoop.Boot(typeof(GameCtrl).Assembly);
        SceneBuilder.Build();
        toastsShown = 0;
        EngineLoop.Run(3);
    }

    // One typed line: the input it stands for, then a second of frames. Returns what went wrong,
    // or null.
    public static string Do(string line)
    {
        // The line splits into at most four words, and the fourth keeps the rest of the line, so
        // "click X M a b" passes "a b" as the argument. A blank line does nothing and runs no
        // frames.
        string[] w = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return null;
        string error = null;
        switch (w[0])
        {
            case "click": error = w.Length < 2 ? "usage: click <object> [method] [arg]" : Click(w[1], w.Length > 2 ? w[2] : null, w.Length > 3 ? w[3] : null); break;
            // The text comes from a fresh three-way split, so it keeps its inner spaces: "type
            // InputF Ann Lee" types "Ann Lee", not just "Ann".
            case "type": error = w.Length < 2 ? "usage: type <object> <text>" : Type(w[1], line.Trim().Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? ""); break;
            case "tap": error = w.Length < 2 ? "usage: tap <pile> [index]" : Pointer(w[1], w.Length > 2 ? w[2] : null, null); break;
            case "drag": error = w.Length < 4 ? "usage: drag <pile> <index> <pile>" : Pointer(w[1], w[2], w[3]); break;
            case "key":
                // Usage errors here and under wait return at once, without the second of frames
                // the other commands run.
                if (w.Length < 2 || w[1] != "escape") return "usage: key escape";
                Input.PressKey(KeyCode.Escape);
                break;
            case "wait":
                float s;
                if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return "usage: wait <seconds>";
                // wait runs exactly the given seconds and skips the extra second below.
                EngineLoop.Run(s);
                return null;
            case "quit": Application.Quit(); break;
            default: return "unknown command: " + w[0];
        }
        // The frame that took the input counts as the first of the second.
        EngineLoop.Run(1 - EngineLoop.FrameTime);
        // A failed click, type, tap or drag still runs its second of frames before the error is
        // returned.
        return error;
    }

    static GameObject Find(string name)
    {
        // When several active objects share the name, the last one in EngineLoop.AllObjects wins;
        // destroyed and inactive ones are skipped.
        return EngineLoop.AllObjects.LastOrDefault(o => o != null && o.name == name && o.activeInHierarchy);
    }

    // Unity's raycast reaches an object only where every raycast filter on it and its parents lets
    // it through and no blocker covers it.
    static bool Reachable(Transform t)
    {
        // While NoClick is shown nothing takes input, and while the FirstStart dialog is open only
        // its own children do.
        if (SceneManager.instance.NoClick.activeInHierarchy) return false;
        if (SceneBuilder.FirstStartDialog.activeInHierarchy && !t.IsChildOf(SceneBuilder.FirstStartDialog.transform)) return false;
        // Each enabled filter on the object and on every ancestor is asked about the current mouse
        // position, so Pointer moves the mouse before calling this.
        for (; t != null; t = t.parent)
            foreach (var f in t.GetComponents<Component>().OfType<ICanvasRaycastFilter>())
                if (f is Behaviour b && b.enabled && !f.IsRaycastLocationValid(Input.mousePosition, Camera.main))
                    return false;
        return true;
    }

    static string Click(string name, string method, string arg)
    {
        var go = Find(name);
        if (go == null) return "no open object " + name;
        if (!Reachable(go.transform)) return "click not taken: " + name + " does not take input now";
        // With no method, a Toggle is checked before any Button: a Toggle flips, otherwise the
        // Button's listeners run.
        if (method == null)
        {
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) toggle.isOn = !toggle.isOn;
            else if (go.GetComponent<Button>() != null) go.GetComponent<Button>().onClick.Invoke();
            else return name + " has no button";
            return null;
        }
        Button bound;
        // Only buttons registered in SceneBuilder.Buttons are refused when disabled or hidden;
        // methods on other objects run whatever state their button is in.
        if (SceneBuilder.Buttons.TryGetValue(name + "." + method, out bound) && !(bound.enabled && bound.gameObject.activeInHierarchy))
            return "click not taken: the button is disabled or hidden";
        foreach (var c in go.GetComponents<Component>())
        {
            // The first public instance method with this name whose parameter count is 0 with no
            // argument, or 1 with one, is called. The argument string is converted with invariant
            // culture, so "1.5" works for a float.
            var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            m.Invoke(c, arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
            return null;
        }
        // A page toggle is bound to a method that takes its new state, and is named after it.
        var page = go.GetComponentsInChildren<Toggle>(true).FirstOrDefault(x => x.name == method);
        if (page != null)
        {
            page.isOn = true;
            return null;
        }
        return name + " has no method " + method;
    }

    static string Type(string name, string text)
    {
        var go = Find(name);
        if (go == null) return "no open object " + name;
        var field = go.GetComponent<InputField>() ?? go.GetComponentsInChildren<InputField>().FirstOrDefault();
        if (field == null) return name + " has no input field";
        if (!Reachable(field.transform)) return "typing not taken: " + name + " does not take input now";
        // The text is set first and onEndEdit then gets the same string, as when a player finishes
        // editing; listeners such as ChampionshipCtrl.EditorName run from there.
        field.text = text;
        field.onEndEdit.Invoke(text);
        return null;
    }

    static Stack Pile(string id)
    {
        // Piles are found by StrID among the base piles, the recovery piles and both refresh
        // stacks; the cache and initial stacks can't be named.
        return GameCtrl.instance.BaseStack.Concat(GameCtrl.instance.RecoveryStack)
            .Concat(new[] { GameCtrl.instance.RefreshStack, GameCtrl.instance.RefreshStack2 }).FirstOrDefault(s => s.StrID == id);
    }

    static string Pointer(string from, string index, string to)
    {
        var pile = Pile(from);
        if (pile == null) return "no pile " + from;
        if (pile.CardsList.Count == 0) return "pile " + from + " is empty";
        // With no index the top card, the last in CardsList, is used; a given index must lie in 0
        // to Count-1.
        int i = pile.CardsList.Count - 1;
        if (index != null && (!int.TryParse(index, out i) || i < 0 || i >= pile.CardsList.Count)) return "no card " + index + " in pile " + from;
        var target = to == null ? null : Pile(to);
        if (to != null && target == null) return "no pile " + to;
        var card = pile.CardsList[i];
        // The mouse moves onto the card before the reachability check, because the raycast filters
        // test the mouse position.
        Input.SetMouse(Camera.main.WorldToScreenPoint(card.transform.position), true);
        if (!Reachable(card.transform)) return "card not taken: " + from + " " + i + " does not take input now";
        card.OnPointerDown(new PointerEventData(null));
        // One frame runs after the press. For a drag the mouse then moves to the target's last
        // card position, with one more frame before release; a tap releases where it pressed.
        EngineLoop.Step();
        if (target != null)
        {
            Input.SetMouse(Camera.main.WorldToScreenPoint(target.GetLastCardPos()), false);
            EngineLoop.Step();
        }
        card.OnPointerUp(new PointerEventData(null));
        return null;
    }

    static string Name(Cards c)
    {
        if (c.Side == Cards.SideType.reverse) return "##";
        // Rank comes from the 1-based Point and suit from the 1-based Suit value: Point 10 of suit
        // 2 prints "TH", and Point 1 of suit 1 prints "AS".
        return "A23456789TJQK"[c.Point - 1] + "SHCD"[(int)c.Suit - 1].ToString();
    }

    static string Texts(Transform t)
    {
        var sb = new StringBuilder();
        // Texts on inactive objects aren't listed and empty ones are skipped; line breaks become "
        // / " so each text stays on one line.
        foreach (var text in t.GetComponentsInChildren<Text>())
            if (!string.IsNullOrEmpty(text.text))
                sb.Append("  ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
        return sb.ToString();
    }

    public static string Screen()
    {
        var sb = new StringBuilder();
        var g = GameCtrl.instance;
        if (g != null)
        {
            sb.Append("score ").Append(g.TextScore.text).Append("  steps ").Append(g.TextStep.text);
            if (g.TextTime.gameObject.activeInHierarchy) sb.Append("  time ").Append(g.TextTime.text);
            sb.Append("  game ").Append(g.TypeText.text).Append("  background ").Append(SceneBuilder.Background.sprite?.name).Append('\n');
            // Piles print in the order B, C, the four recovery piles, then the seven base piles; a
            // face-down card shows as ##.
            foreach (var s in new[] { g.RefreshStack, g.RefreshStack2 }.Concat(g.RecoveryStack).Concat(g.BaseStack))
                sb.Append(s.StrID).Append(": ").Append(string.Join(" ", s.CardsList.Select(Name))).Append('\n');
            if (g.CacheStack.CardsList.Count > 0) sb.Append("moving: ").Append(string.Join(" ", g.CacheStack.CardsList.Select(Name))).Append('\n');
            // The hint counts as shown only while its CanvasGroup isn't fully transparent;
            // SceneBuilder starts it at alpha 0.
            if (g.ShowTipNum.GetComponent<CanvasGroup>().alpha > 0) sb.Append("hint ").Append(g.ShowTipNum.text).Append('\n');
            if (g.Btn_RecoveryCards.activeInHierarchy) sb.Append("[Btn_RecoveryCards]\n");
            if (g.giftPanel.activeInHierarchy) sb.Append("gift panel:\n").Append(Texts(g.giftPanel.transform));
            if (g.ShowObj[0].activeInHierarchy) sb.Append("battle:\n").Append(Texts(g.ShowObj[0].transform));
        }
        sb.Append("screens: ").Append(string.Join(" > ", SceneManager.SceneList)).Append('\n');
        // The current screen's texts are listed unless it is the game itself, whose state the
        // lines above already give.
        if (SceneManager.SceneList.Count > 0 && SceneManager.CurrentScene != SceneManager.SceneName.Game)
            sb.Append(Texts(SceneManager.instance.Scenes[(int)SceneManager.CurrentScene].transform));
        if (SceneBuilder.FirstStartDialog.activeInHierarchy) sb.Append("FirstStart dialog (hasRead ").Append(SceneBuilder.FirstStartDialog.GetComponent<FirstStart>().hasRead.isOn ? "on" : "off").Append(")\n");
        // Only toasts added since the last call are printed, and the counter moves past them.
        for (; toastsShown < TJSDK.StandIn.Toasts.Count; toastsShown++)
            sb.Append("toast: ").Append(TJSDK.StandIn.Toasts[toastsShown]).Append('\n');
        return sb.ToString();
    }
}

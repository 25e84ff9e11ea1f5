/*
 * Drives the game without a Unity player. It registers the scene builders, asks for "Title", and
 * runs one frame so that the pending load is built. It then reads commands line by line until
 * input ends or the game calls Application.Quit. Each command changes input or UI state and then
 * runs at least one frame through Run, so its effects, including any scene change it starts, are
 * applied before the next line is read. Game time moves only inside Run.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: registers the scenes, loads "Title", runs frames and reads the
/// player's commands from standard input, one a line. `show` prints the screen as text.
/// </summary>
public static class Program
{
    /// <summary>
    /// Must equal 1 / Time.deltaTime (0.02 s). Otherwise wait and hold times would drift from
    /// Time.time as the scripts see it.
    /// </summary>
    const int cFramesPerSecond = 50;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Title");
        Engine.RunFrame();
        string lLine;
        while (!Engine.sQuit && (lLine = Console.ReadLine()) != null)
        {
            string[] lWords = lLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped without running a
            // frame, so comments in a command script cost no game time.
            if (lWords.Length == 0 || lWords[0].StartsWith("#"))
            {
                continue;
            }
            if (!RunCommand(lWords))
            {
                Console.WriteLine("unknown command or name: " + lLine.Trim());
            }
        }
    }

    /// <summary>
    /// Runs one command; false, with nothing done, when it is unknown or names no active button
    /// or dropdown.
    /// </summary>
    static bool RunCommand(string[] pWords)
    {
        KeyCode lKey;
        float lSeconds;
        int lValue;
        switch (pWords[0])
        {
            case "wait":
                if (pWords.Length != 2 || !TryParse(pWords[1], out lSeconds))
                {
                    return false;
                }
                Run(lSeconds);
                return true;
            case "press":
                if (pWords.Length != 2 || !Enum.TryParse(pWords[1], out lKey))
                {
                    return false;
                }
                // A press spans two frames. In the first the key is held, so GetKey sees it. In
                // the second GetKeyUp is true, because ReleaseKey adds the key to Input.sUp and
                // RunFrame clears that set only at its end.
                Engine.HoldKey(lKey);
                Run(0f);
                Engine.ReleaseKey(lKey);
                Run(0f);
                return true;
            // The key stays down for the rounded frame count of pSeconds: hold Z 1.5 keeps Z down
            // for 75 frames, and one more frame then reports the release.
            case "hold":
                if (pWords.Length != 3 || !Enum.TryParse(pWords[1], out lKey) || !TryParse(pWords[2], out lSeconds))
                {
                    return false;
                }
                Engine.HoldKey(lKey);
                Run(lSeconds);
                Engine.ReleaseKey(lKey);
                Run(0f);
                return true;
            case "click":
                // The name goes through FindActive, so an inactive or missing object makes the
                // command fail rather than act on a hidden button.
                Button lButton = pWords.Length == 2 ? FindActive<Button>(pWords[1]) : null;
                if (lButton == null)
                {
                    return false;
                }
                lButton.onClick.Invoke();
                Run(0f);
                return true;
            case "select":
                Dropdown lDropdown = pWords.Length == 3 ? FindActive<Dropdown>(pWords[1]) : null;
                if (lDropdown == null || !int.TryParse(pWords[2], out lValue))
                {
                    return false;
                }
                // The index is written as given; it is not checked here against the dropdown's
                // options.
                lDropdown.value = lValue;
                Run(0f);
                return true;
            case "show":
                // Runs one more frame before printing, so a scene load or Destroy that the last
                // frame queued has been applied.
                Run(0f);
                Show();
                return true;
        }
        return false;
    }

    static bool TryParse(string pText, out float pValue)
    {
        return float.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out pValue);
    }

    /// <summary>
    /// Runs pSeconds of frames, at least one; stops when the game quits.
    /// </summary>
    static void Run(float pSeconds)
    {
        // Seconds become frames by rounding: wait 0.5 gives 25 frames, while 0 or a negative time
        // still runs one frame.
        int lFrames = Math.Max(1, (int)Math.Round(pSeconds * cFramesPerSecond));
        // Checking sQuit stops a long wait as soon as the game has called Application.Quit.
        for (int i = 0; i < lFrames && !Engine.sQuit; i++)
        {
            Engine.RunFrame();
        }
    }

    static T FindActive<T>(string pName)
    {
        // Searches the whole world list, children included, in the order objects were added. The
        // first active match wins, so of two active objects sharing a name the earlier one is
        // used.
        foreach (GameObject lObject in Engine.Objects)
        {
            T lFound = lObject.GetComponent<T>();
            if (lObject.name == pName && lObject.activeInHierarchy && lFound != null)
            {
                return lFound;
            }
        }
        // For Button and Dropdown this is null, which RunCommand treats as failure.
        return default(T);
    }

    /// <summary>
    /// Prints the scene's name, each active object as an indented line, then the sounds playing.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject lObject in Engine.Objects)
        {
            // Walks start only from roots; ShowObject reaches children through the transform, so
            // each object prints once.
            if (lObject.transform.parent == null)
            {
                ShowObject(lObject, 1);
            }
        }
        foreach (GameObject lObject in Engine.Objects)
        {
            foreach (AudioSource lSource in lObject.GetComponents<AudioSource>())
            {
                if (lSource.isPlaying)
                {
                    Console.WriteLine("playing: " + lSource.clip.name);
                }
            }
        }
    }

    static void ShowObject(GameObject pObject, int pDepth)
    {
        // Checking activeSelf is enough, because an inactive parent returns here before its
        // children are visited.
        if (!pObject.activeSelf)
        {
            return;
        }
        string lLine = new string(' ', pDepth * 2) + pObject.name;
        Text lText = pObject.GetComponent<Text>();
        if (lText != null)
        {
            lLine += " Text \"" + lText.text + "\"";
        }
        Image lImage = pObject.GetComponent<Image>();
        if (lImage != null)
        {
            lLine += " Image " + (lImage.sprite == null ? "none" : lImage.sprite.name);
            if (lImage.type == Image.Type.Filled)
            {
                lLine += " fill " + lImage.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
            }
        }
        Vector3 lPosition = pObject.transform.localPosition;
        // Positions are local to the parent, printed with at most one decimal and a dot separator
        // whatever the culture, for example (640, 360) or (-0.5, 12.3).
        Console.WriteLine(lLine + string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", lPosition.x, lPosition.y));
        for (int i = 0; i < pObject.transform.childCount; i++)
        {
            ShowObject(pObject.transform.GetChild(i).gameObject, pDepth + 1);
        }
    }
}

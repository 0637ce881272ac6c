/*
 * Static Unity helpers: easing math, an assert that logs, raycast lookups for whatever sits under
 * a screen point, word-wrapping that measures text on a TextMesh, regex cleanup of strings, and
 * coroutines that download text or textures and report through a callback. Most methods stand
 * alone. LineSplit depends on this class's own string TrimStart/TrimEnd overloads, and both
 * raycast finders share RAY_LENGTH.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ArabicSupport;
public static class HelperFuncs
{
    /// <summary>
    /// Maximum distance for both raycast finders; colliders farther from the camera are never hit.
    /// </summary>
    private static readonly float RAY_LENGTH = 1000;
    /// <summary>
    /// Upper bound on the length of a cleaned audio filename.
    /// </summary>
    private static readonly int MAX_STRING_LENGTH = 50;
    /// <summary>
    /// The input is clamped to 0..1 before it is rescaled, so the result can leave 0..1 when min or
    /// max lie inside that range. Example: min 0.2, max 0.8, input 0.5 gives (0.5-0.2)/0.6 = 0.5,
    /// then 0.25*(3-1) = 0.5. If min equals max the float division yields infinity or NaN.
    /// </summary>
    public static float smoothstep(float min, float max, float input)
    {
        input = Mathf.Clamp(input, 0.0f, 1.0f);
        // Scale input
        input = (input - min) / (max - min);
        // Evaluate polynomial
        return input * input * (3 - 2 * input);
    }

    /// <summary>
    /// Extension form of the same computation, for example 0.5f.Smoothstep(0.2f, 0.8f).
    /// </summary>
    public static float Smoothstep(this float input, float min, float max)
    {
        // Clamp input between 0..1
        input = Mathf.Clamp(input, 0.0f, 1.0f);
        // Scale input
        input = (input - min) / (max - min);
        // Evaluate polynomial
        return input * input * (3 - 2 * input);
    }

    /// <summary>
    /// Returns the condition unchanged, so callers can write if (!this.Assert(...)) return.
    /// </summary>
    public static bool Assert(this MonoBehaviour behaviour, bool assertResult, string errorMessage)
    {
        if (!assertResult)
        {
            // Passing the gameObject as the log context lets the console highlight the offending
            // object.
            Debug.LogError("("+behaviour.GetType()+") - AssertError: " + errorMessage + "!", behaviour.gameObject);
        }
        return assertResult;
    }

    //https://forum.unity.com/threads/detect-if-mouse-is-inside-collider-see-script-below.921809/
    public static bool IsColliding(this BoxCollider coll, float xPos)
    {
        // Only the x axis is tested, with exclusive bounds. The half-width is scaled by
        // lossyScale.x, but center.x is not, and rotation is ignored. Example: position 10, center
        // 0, size 2, scale 3 accepts 7 < x < 13.
        return xPos > coll.transform.position.x + coll.center.x - coll.size.x * 0.5f * coll.transform.lossyScale.x &&
                xPos < coll.transform.position.x + coll.center.x + coll.size.x * 0.5f * coll.transform.lossyScale.x;
    }

    public static ClickableObject FindSkipButton()
    {
        // Names are tried in this order. The first object that exists and carries a
        // ClickableObject wins; if none qualifies, the method returns null.
        string[] possibleSkipNames = new string[]{"epilog_wall_click_next", "skip_button", "skip_button_summary", "epilog_skip_button", "epilog_skip_button_full_game"};
        GameObject skipButton = null;
        ClickableObject toReturn = null;
        foreach (string name in possibleSkipNames)
        {
            skipButton = GameObject.Find(name);
            if (skipButton)
            {
                toReturn = skipButton.GetComponent<ClickableObject>();
                if (toReturn)
                {
                    break;
                }
            }
        }
        return toReturn;
    }

    public static ClickableObject FindClickableObject(Vector2 screenPosition)
    {
		if (!Camera.main) {
			return null;
		}
        //cast a ray straight out from the camera into the scene
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        //raycast it all the way to the back of the skybox
        RaycastHit[] hits;
        // RaycastAll gives no guaranteed order, so the accepted hit is not necessarily the nearest
        // one.
        hits = Physics.RaycastAll(ray, RAY_LENGTH);

        //for each result in the array. foreach is cool
        foreach (RaycastHit hit in hits)
        {
            GameObject clickedObject = hit.collider.gameObject;
            if (clickedObject != null)
            {
                //if our raycast has hit something, find its ClickableObject
                ClickableObject hotspot = clickedObject.GetComponent<ClickableObject>();
                // Exact type comparison, so only ClickableWall itself is skipped; a subclass of it
                // would pass this test.
                if (hotspot != null && hotspot.GetType() != typeof(ClickableWall))
                {
                    // Inventory items are accepted at any game time; every other clickable must
                    // belong to the current game time.
                    if (hotspot.GetType() == typeof(InventoryItem) || hotspot.IsInCurrentGameTime)
                    {
                        return hotspot;
                    }
                }
            }
        }

        return null;
    }

    public static GameObject FindObjectWithTag(Vector2 screenPosition, string tagToFind)
    {
		if (!Camera.main) {
			return null;
		}

        //cast a ray straight out from the camera into the scene
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        //raycast it all the way to the back of the skybox
        RaycastHit[] hits;
        hits = Physics.RaycastAll(ray, RAY_LENGTH);

        //for each result in the array. foreach is cool
        foreach (RaycastHit hit in hits)
        {
            GameObject clickedObject = hit.collider.gameObject;
            // Returns the first tagged hit in RaycastAll's order, not the closest.
            if (clickedObject != null && clickedObject.tag == tagToFind)
            {
                return clickedObject;
            }
        }

        return null;
    }

    //http://stackoverflow.com/questions/8269433/c-sharp-string-reverse
    public static string ReverseEachWord(this string s)
    {
        // Reverses word order, not letters: "a bc d" becomes "d bc a". Repeated spaces survive as
        // empty entries.
        string[] arr = s.Split(' ');
        Array.Reverse(arr);
        return String.Join(" ", arr);
    }

    public static string ReverseEachCharacterAndWord(this string s)
    {
        // Reverses every character: "ab cd" becomes "dc ba".
        char[] arr = s.ToCharArray();
        Array.Reverse(arr);

        return new string(arr);
    }


    //http://stackoverflow.com/questions/2439351/modify-strings-character-in-place
    public static string UppercaseFirst(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static string LineSplit(this string text, TextMesh meshToCompareWith, float maxLineWidth)
    {
        int lines = 0;
        // Convenience overload that discards the line count.
        return LineSplit(text, meshToCompareWith, maxLineWidth, out lines);
    }

    public static string LineSplit(this string text, TextMesh meshToCompareWith, float maxLineWidth, out int lines)
    {
        if(text == string.Empty) {
            lines = 0;
            return string.Empty;
        }
        //WILL OVERWRITE EXISTING TEXT
        int lineCount = 1;
        string newString = string.Empty;
        // The mesh is used as a measuring tool and ends up holding the last line.
        meshToCompareWith.text = string.Empty;
        Renderer renderer = meshToCompareWith.GetComponent<Renderer> ();

        if (Game.GetSelectedLanguage() == GameLanguage.FARSI)
        {
            // Words are walked from last to first and prepended to the mesh text, so lines fill
            // from the end of the split array.
            string[] strings = ArabicFixer.Fix(text, false, false).Split(' ');
            for (int i = strings.Length - 1; i >= 0; i--)
            {
                meshToCompareWith.text = strings[i] + " " + meshToCompareWith.text;

                // Renderer bounds are in world space, so maxLineWidth is in world units and is
                // affected by the mesh's scale and rotation.
                if (renderer.bounds.size.x > maxLineWidth)
                {
                    lineCount++;
                    // The overflowing word is stripped from the front, the rest is committed with
                    // a newline, and that word starts the next line.
                    newString = newString + meshToCompareWith.text.TrimStart(strings[i] + " ") + (meshToCompareWith.text != string.Empty ? "\n" : string.Empty);
                    meshToCompareWith.text = strings[i];
                }
            }

            newString += meshToCompareWith.text;
        }
        else
        {
            string[] strings = text.Split(' ');
            for (int i = 0; i < strings.Length; i++)
            {
                // A space is inserted only between words, never before the first one.
                meshToCompareWith.text = meshToCompareWith.text + (meshToCompareWith.text != string.Empty ? " " : string.Empty) + strings[i];

                if (renderer.bounds.size.x > maxLineWidth)
                {
                    lineCount++;
                    // TrimEnd removes the overflowing word and leaves its preceding space on the
                    // committed line. If "the quick" fits but "the quick brown" does not, "the
                    // quick \n" is committed and the mesh restarts with "brown". A lone first word
                    // that is too wide produces an empty line followed by that word.
                    newString = newString + meshToCompareWith.text.TrimEnd(strings[i]) + (meshToCompareWith.text != string.Empty ? "\n" : string.Empty);
                    meshToCompareWith.text = strings[i];
                }
            }

            newString += meshToCompareWith.text;
        }

        lines = lineCount;
        return newString;
    }

    public static Vector2 Area(this TextMesh textmesh)
    {
		if (!textmesh || !textmesh.transform) {
			return Vector2.zero;		
		}

        var currentRot = textmesh.transform.rotation;

        // Resetting rotation makes the world-space bounds reflect the unrotated size. The original
        // rotation is restored just after, and scale still applies.
        textmesh.transform.rotation = Quaternion.identity;

        Vector2 sizeToReturn = new Vector2(textmesh.GetComponent<Renderer>().bounds.size.x, textmesh.GetComponent<Renderer>().bounds.size.y);

        textmesh.transform.rotation = currentRot;

        return sizeToReturn;
    }

    public static List<T> EnumToList<T>()
    {
        Type enumType = typeof(T);

        // Can't use type constraints on value types, so have to do check like this
        if (enumType.BaseType != typeof(System.Enum))
            throw new ArgumentException("T must be of type System.Enum");

        // Each value is unboxed as int in the loop, so an enum with a different underlying type
        // throws InvalidCastException.
        Array enumValArray = Enum.GetValues(enumType);
        List<T> enumValList = new List<T>(enumValArray.Length);

        // need to cast a int go to string, then from string go to T
        foreach (int val in enumValArray)
        {
            enumValList.Add((T)Enum.Parse(enumType, val.ToString()));
        }

        return enumValList;
    }

    //http://stackoverflow.com/questions/7254681/c-sharp-method-to-remove-substring-at-the-beginning-end-of-a-string
    public static string TrimStart(this string str, string sStartValue)
    {
        // Removes one leading occurrence only. Unlike string's own TrimStart, repeated prefixes
        // stay.
        if (str.StartsWith(sStartValue))
        {
            str = str.Remove(0, sStartValue.Length);
        }
        return str;
    }
 
    public static string TrimEnd(this string str, string sEndValue)
    {
        if (str.EndsWith(sEndValue))
        {
            // Removes a single trailing occurrence of the suffix.
            str = str.Remove(str.Length - sEndValue.Length, sEndValue.Length);
        }
        return str;
    }

    public static string StripPunctuation(this string s)
    {
        var sb = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            // Unicode symbols such as '+' or '$' are not punctuation and are kept.
            if (!char.IsPunctuation(c))
                sb.Append(c);
        }
        return sb.ToString();
    }

    public static string CleanAudioFilenameString(string s)
    {
        string cleanString = s;

        // Unlike CleanString, '.' is absent here, so dots (for example before an extension) are
        // kept.
        string illegalChars = @"[()[\]{}!""#$%&'*+,/:;<=>?@\^_`{|}~-]";
        // Matches one whitespace character or a literal '+'. Each match becomes one space, so runs
        // of spaces are not collapsed. Example: "Hello,  World!" becomes "hello  world".
        string extraSpaces = @"[\s+]";

        try
        {
            cleanString = System.Text.RegularExpressions.Regex.Replace(cleanString, illegalChars, string.Empty);
            cleanString = System.Text.RegularExpressions.Regex.Replace(cleanString, extraSpaces, " ");
            cleanString = cleanString.Substring(0, cleanString.Length > MAX_STRING_LENGTH ? MAX_STRING_LENGTH : cleanString.Length);
            cleanString = cleanString.ToLower();
        }
        catch
        {
            // On an exception, the string is returned as far as it was cleaned.
            Debug.LogError("Unable to clean string: \"" + s + "\"");
        }

        return cleanString;
    }
    public static string CleanString(this string s)
    {
        try
        {
            string illegalChars = @"[()[\]{}!""#$%&'*+,./:;<=>?@\^_`{|}~-]";
            return System.Text.RegularExpressions.Regex.Replace(s, illegalChars, string.Empty);
        }
        catch
        {
            // Any exception from the regex call, such as on null input, returns the input
            // unchanged.
            return s;
        }
    }
    //DOWNLOAD CUSTOM MESSAGES
    public static IEnumerator DownloadStringRoutine(string url, Action<bool, string> doneCallback)
    {
        // With a null callback, nothing is downloaded at all. The routine must be run through
        // StartCoroutine.
        if (doneCallback != null)
        {
            WWW www = new WWW(url);
            yield return www;
            // A null error means success; on failure the callback receives null instead of text.
            bool success = www.error == null;
            string resultString = success ? www.text : null;
            doneCallback(success, resultString);
        }
    }
    public static IEnumerator DownloadTextureRoutine(string url, Action<bool, Texture2D> doneCallback)
    {
        if (doneCallback != null)
        {
            WWW www = new WWW(url);
            yield return www;
            bool success = www.error == null;
            // On failure the callback receives null instead of a texture.
            Texture2D texture = success ? www.texture : null;
            doneCallback(success, texture);
        }
    }
}

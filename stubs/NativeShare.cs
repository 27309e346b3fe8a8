// Stand-in for the NativeShare plugin (Android share sheet): records and logs what was shared.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    // What a test can read: every Share() call in order (cleared by Engine.Reset).
    public static readonly List<NativeShare> Shared = new List<NativeShare>();
    public static NativeShare Last { get { return Shared.Count == 0 ? null : Shared[Shared.Count - 1]; } }

    static NativeShare() { Engine.Cleared += () => Shared.Clear(); }

    public readonly List<string> Files = new List<string>();
    public string Subject { get; private set; }
    public string Text { get; private set; }

    public NativeShare AddFile(string filePath) { Files.Add(filePath); return this; }
    public NativeShare SetSubject(string subject) { Subject = subject; return this; }
    public NativeShare SetText(string text) { Text = text; return this; }

    public void Share()
    {
        Shared.Add(this);
        Debug.Log("NativeShare: files=[" + string.Join(", ", Files) + "] subject=" + Subject + " text=" + Text);
    }
}

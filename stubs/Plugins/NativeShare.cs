// Stand-in for the NativeShare plug-in: Share records the text in Shared for the host to read.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public static readonly List<string> Shared = new List<string>();

    static NativeShare() { Host.Resetting += Shared.Clear; }

    string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share() { Shared.Add(text); }
}

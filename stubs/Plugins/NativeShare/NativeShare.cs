// Replacement for the NativeShare plug-in: a device service, so a share is printed and recorded for
// the host side instead of opening the system share sheet.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    /// <summary>Host side, not NativeShare API: the files of each Share() since the last Host.Reset, one array per share.</summary>
    public static readonly List<string[]> Shares = new List<string[]>();

    private readonly List<string> _files = new List<string>();

    static NativeShare()
    {
        Host.Cleared += Shares.Clear;
    }

    public NativeShare AddFile(string filePath, string mime = null)
    {
        _files.Add(filePath);
        return this;
    }

    public void Share()
    {
        Shares.Add(_files.ToArray());
        Console.WriteLine("[NativeShare] " + string.Join(", ", _files));
    }
}

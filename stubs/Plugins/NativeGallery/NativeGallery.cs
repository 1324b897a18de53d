// Replacement for the NativeGallery plug-in: a device service. The storage permission lives in the
// engine stand-in's Android permission state and the simulated user's answer (Host.GrantPermissions);
// saving copies the file into an album folder under Host.GalleryPath.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission
    {
        Denied = 0,
        Granted = 1,
        ShouldAsk = 2
    }

    public delegate void MediaSaveCallback(string error);

    private const string StoragePermission = "android.permission.WRITE_EXTERNAL_STORAGE";

    private static bool _refused;

    static NativeGallery()
    {
        Host.Cleared += () => _refused = false;
    }

    /// <summary>Granted once given, Denied after the user refused, else ShouldAsk.</summary>
    public static Permission CheckPermission()
    {
        if (Host.GrantedPermissions.Contains(StoragePermission))
        {
            return Permission.Granted;
        }
        return _refused ? Permission.Denied : Permission.ShouldAsk;
    }

    /// <summary>Asks the simulated user when the answer isn't known yet.</summary>
    public static Permission RequestPermission()
    {
        if (CheckPermission() == Permission.ShouldAsk)
        {
            if (Host.GrantPermissions)
            {
                Host.GrantedPermissions.Add(StoragePermission);
            }
            else
            {
                _refused = true;
            }
        }
        return CheckPermission();
    }

    public static void SaveImageToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
    {
        Save(existingMediaPath, album, filenameFormatted, callback);
    }

    public static void SaveVideoToGallery(string existingMediaPath, string album, string filenameFormatted, MediaSaveCallback callback = null)
    {
        Save(existingMediaPath, album, filenameFormatted, callback);
    }

    /// <summary>
    /// Copies the file to GalleryPath/album/, named by the format with {0} the first free number from 1,
    /// and calls back with null, or with the error text when the copy fails.
    /// </summary>
    private static void Save(string path, string album, string filenameFormatted, MediaSaveCallback callback)
    {
        string error = null;
        try
        {
            string folder = Path.Combine(Host.GalleryPath, album);
            Directory.CreateDirectory(folder);
            string target;
            int number = 1;
            do
            {
                target = Path.Combine(folder, string.Format(filenameFormatted, number++));
            }
            while (File.Exists(target));
            File.Copy(path, target);
            Console.WriteLine("[NativeGallery] saved " + path + " as " + target);
        }
        catch (Exception e)
        {
            error = e.Message;
            Console.WriteLine("[NativeGallery] failed to save " + path + ": " + error);
        }
        callback?.Invoke(error);
    }
}

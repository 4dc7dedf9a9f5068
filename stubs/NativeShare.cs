// Stand-in for the NativeShare plugin (global class NativeShare, a component): no share sheet opens; Share says the text and the
// file it was given, and fails loudly (FileNotFoundException) when that file does not exist.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath, string url, string subject)
    {
        if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
            throw new FileNotFoundException("share: the file to share does not exist: " + filePath, filePath);
        string line = "share: \"" + body + "\"";
        if (!string.IsNullOrEmpty(filePath))
            line += " file " + filePath + " (" + new FileInfo(filePath).Length + " bytes)";
        if (!string.IsNullOrEmpty(url))
            line += " url " + url;
        if (!string.IsNullOrEmpty(subject))
            line += " subject \"" + subject + "\"";
        Engine.Out.WriteLine(line);
    }
}

// Stands in for the device's apps the game hands a request to: the web browser (and the game's web
// view) and the mail composer. Nothing opens; each request is recorded, one a line, in
// device_requests.txt in the data folder: "web,URL" or "mail,TO,SUBJECT,BODY" (line breaks as " | ").
using System.IO;
using UnityEngine;

public static class DeviceApps
{
    public static void OpenWebPage(string url)
    {
        Record("web," + url);
    }

    public static void ComposeMail(string to, string subject, string body)
    {
        Record("mail," + to + "," + subject + "," + body.Replace("\n", " | "));
    }

    static void Record(string line)
    {
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "device_requests.txt"), line + "\n");
    }
}

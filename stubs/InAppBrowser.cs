// Stand-in for the InAppBrowser plug-in: a device's in-app browser is not rebuilt; it prints the address it would open.
using System;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public string barBackgroundColor;
        public string browserBackgroundColor;
        public string textColor;
    }

    public static void OpenURL(string URL, DisplayOptions displayOptions) => Console.WriteLine("InAppBrowser: " + URL);
}

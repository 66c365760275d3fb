// Stand-in for the third-party rate dialog (PaperPlaneTools.RateBox): Show prints its four texts.
namespace PaperPlaneTools
{
    public class RateBox
    {
        public class TextSettings
        {
            public string Title;
            public string Message;
            public string RateButtonTitle;
            public string PostponeButtonTitle;
        }

        public static readonly RateBox Instance = new RateBox();
        public readonly TextSettings DefaultTextSettings = new TextSettings();

        public void Show()
        {
            UnityEngine.Engine.Events.Add($"rate box: {DefaultTextSettings.Title} | {DefaultTextSettings.Message} | {DefaultTextSettings.RateButtonTitle} | {DefaultTextSettings.PostponeButtonTitle}");
        }
    }
}

// Stand-in for the Sodalite wrist-menu library (not served here): the list of wrist-menu buttons
// and the call the wrist menu makes when one is clicked.
using System.Collections.Generic;

namespace Sodalite
{
    public class ButtonClickEventArgs : System.EventArgs { }
}

namespace Sodalite.Api
{
    public delegate void ButtonClickEvent(object sender, ButtonClickEventArgs args);

    public class WristMenuButton
    {
        public string Text;
        public event ButtonClickEvent OnClick;
        public WristMenuButton(string text, ButtonClickEvent clickAction) { Text = text; OnClick += clickAction; }
        public void CallOnClick(object sender) => OnClick?.Invoke(sender, new ButtonClickEventArgs());
    }

    public static class WristMenuAPI
    {
        public static readonly List<WristMenuButton> Buttons = new List<WristMenuButton>();
    }
}

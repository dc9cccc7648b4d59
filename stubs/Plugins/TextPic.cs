// Stand-in for the TextPic plug-in script: a Text whose links (<a href=NAME>...</a>) fire onHrefClick
// with the link's name when the text is clicked.
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();

        /// <summary>A click on the text: every link in it answers, in order.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            foreach (Match m in Regex.Matches(text, "<a href=([^>]+)>")) onHrefClick.Invoke(m.Groups[1].Value);
        }
    }
}
